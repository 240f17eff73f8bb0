using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Functional.Option;
using NodaTime;
using Dranetia.Phoenix.DataTypes.Overlays;
using Dranetia.Phoenix.DataTypes.Video;

namespace Dranetia.Phoenix.UI.Tucson.Core
{
    /// <summary>
    /// One video shown in a cell: its decoding, playback and overlays.
    /// </summary>
    public interface ITucsonController : INotifyPropertyChanged
    {
        uint Id { get; }

        IPlaybackController PlaybackController { get; }

        VideoDetail GetVideoDetail();

        Task UpdateVideoInformation(CancellationToken cancellationToken = default(CancellationToken));

        bool IsValidForVideoId(int videoId);

        /// <summary>
        /// Restarts the decoding at the last requested parameter.
        /// </summary>
        Task Reset();

        void Rotate(VideoRotation rotation);

        void SetOverlayVisibility(bool visible, bool animate);

        void ShowAnalyticsDrawingDataOverlay(bool show);

        void ShowSimpleMotionOverlay(bool show);

        Task<SnapshotInfo> TakeStreamSnapshot(CancellationToken cancellationToken);

        Task DisposeAsync();

        bool IsDisposed { get; }

        /// <summary>
        /// Completes when the video was added to its element (its first frame can be shown).
        /// </summary>
        Task VideoAdded { get; }

        bool IsLive();

        bool IsDisplayedLocally { get; }

        bool IsDisplayedOnEnhancedDecoder { get; }

        bool IsSelfDowngraded { get; }

        bool IsPartOfSyncPlaybackGroup { get; }

        /// <summary>
        /// How full the playback buffer is, 0 to 100.
        /// </summary>
        int BufferingPercent { get; }

        Task Stop();

        void SwitchElement(ElementCreationMonitor elementCreationMonitor);

        Task ShowHideSpinner(bool show);

        void EnableDisableLiveTimestamp(bool enable);

        void ShowLatencyMeasurementTool(bool show);

        /// <summary>
        /// Shows or hides each ONVIF analytics overlay; a null leaves that overlay as it is.
        /// </summary>
        void ConfigureOnvifAnalyticsOverlays(bool? showActiveOverlays, bool? showBoundingBoxes, bool? showDetectionZones,
            bool? showCountingLines, bool? showCountingLineCounts);

        void NotifyPtzStartedOrStopped(bool started, Instant time);

        void JoinSyncPlaybackGroup();

        void LeaveSyncPlaybackGroup();

        /// <summary>
        /// Playback of the video has reached a stretch with no recording; ExitGap when it has passed.
        /// </summary>
        Task EnterGap();

        Task ExitGap();

        Task DowngradeVideoQuality();

        Task UpgradeVideoQuality();

        Task RestoreVideoQuality();

        Task DrawOverlay(OverlayDrawing overlay);

        Task UpdateOverlay(OverlayDrawing overlay);

        Task<bool> RemoveOverlay(string overlayId);

        Task RemoveAllOverlays();

        Task<Option<VideoStatistics>> GetVideoStats(bool includeCallupTiming);
    }
}
