using System.Threading;
using System.Threading.Tasks;
using Dranetia.Phoenix.DataTypes.Video;

namespace Dranetia.Phoenix.UI.Tucson.Core
{
    /// <summary>
    /// One video shown in a cell: its decoding, playback and overlays.
    /// </summary>
    public interface ITucsonController
    {
        uint Id { get; }

        IPlaybackController PlaybackController { get; }

        VideoDetail GetVideoDetail();

        Task UpdateVideoInformation(CancellationToken cancellationToken = default(CancellationToken));

        bool IsValidForVideoId(int videoId);

        /// <summary>
        /// Restarts the decoding at the last requested parameter.
        /// </summary>
        void Reset();

        void Rotate(VideoRotation rotation);

        void SetOverlayVisibility(bool visible, bool animate);

        void ShowAnalyticsDrawingDataOverlay(bool show);

        void ShowSimpleMotionOverlay(bool show);

        Task<SnapshotInfo> TakeStreamSnapshot(CancellationToken cancellationToken);

        Task DisposeAsync();
    }
}
