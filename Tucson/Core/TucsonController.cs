// Stand-in for a video of the video engine (decoder and renderer): a plain replacement that lets the client's code run.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Functional.Option;
using NodaTime;
using Dranetia.Phoenix.DataTypes.Overlays;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Interfaces.Devices;
using Dranetia.Phoenix.UI.Tucson.Core.Immersive;

namespace Dranetia.Phoenix.UI.Tucson.Core
{
    /// <summary>
    /// Stand-in for a video of the video engine: it keeps the playback requests, the overlays drawn and the
    /// immersive view state and reports the media time reached; no video is decoded or drawn.
    /// </summary>
    public class TucsonController : ITucsonController
    {
        private static int _lastId;

        private readonly IClock _clock;
        private readonly ITimestampProvider _timestampProvider;
        private readonly PlaybackController _playbackController;
        private readonly Timer _clockTimer;
        private readonly TaskCompletionSource<bool> _videoAdded = new TaskCompletionSource<bool>();
        private readonly Dictionary<string, OverlayDrawing> _overlays = new Dictionary<string, OverlayDrawing>();
        private readonly Instant _createdAt;
        private bool _isSelfDowngraded;
        private bool _isPartOfSyncPlaybackGroup;

        public TucsonController(VideoEndPoint endPoint, PlayParameter startParameter, VideoConfiguration configuration,
            IReceiveStreamMessages receiver, IAudioPlayer audioPlayer, ITimestampProvider timestampProvider, IClock clock)
        {
            Id = (uint)Interlocked.Increment(ref _lastId);
            EndPoint = endPoint;
            Configuration = configuration;
            Receiver = receiver;
            AudioPlayer = audioPlayer;
            _clock = clock;
            _timestampProvider = timestampProvider;
            _playbackController = new PlaybackController(startParameter, clock, OnPosition);
            _createdAt = clock.GetCurrentInstant();
            // While playing, the media time reached is reported ten times a second.
            _clockTimer = new Timer(_ => ReportPlayingPosition(), null, TimeSpan.FromMilliseconds(100), TimeSpan.FromMilliseconds(100));
            if (configuration != null && configuration.PipelineType != PipelineType.None)
            {
                // A multi-sensor (Evolution) or fisheye video opens split: overview above, steerable view below.
                ImmersiveView = new ImmersiveView
                {
                    CellLayout = configuration.PipelineType == PipelineType.Optera ? CellLayout.All : CellLayout.Split
                };
            }
        }

        public uint Id { get; }

        public VideoEndPoint EndPoint { get; }

        public VideoConfiguration Configuration { get; }

        public IReceiveStreamMessages Receiver { get; }

        public IAudioPlayer AudioPlayer { get; }

        public IPlaybackController PlaybackController => _playbackController;

        /// <summary>
        /// The view of a panoramic video; null for a standard one.
        /// </summary>
        public ImmersiveView ImmersiveView { get; }

        public bool IsDisposed { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Completes once the controller was given the element its video is drawn on.
        /// </summary>
        public Task VideoAdded => _videoAdded.Task;

        /// <summary>
        /// The stand-in shows its video on the client's own screen, never on an enhanced decoder.
        /// </summary>
        public bool IsDisplayedLocally => true;

        public bool IsDisplayedOnEnhancedDecoder => false;

        /// <summary>
        /// Nothing is buffered ahead, so the buffer always counts as full.
        /// </summary>
        public int BufferingPercent => 100;

        public bool IsSelfDowngraded
        {
            get => _isSelfDowngraded;
            private set
            {
                if (_isSelfDowngraded != value)
                {
                    _isSelfDowngraded = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelfDowngraded)));
                }
            }
        }

        public bool IsPartOfSyncPlaybackGroup
        {
            get => _isPartOfSyncPlaybackGroup;
            private set
            {
                if (_isPartOfSyncPlaybackGroup != value)
                {
                    _isPartOfSyncPlaybackGroup = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsPartOfSyncPlaybackGroup)));
                }
            }
        }

        public bool IsLive()
        {
            return _playbackController.LastRequestedPlayParameter.IsLive();
        }

        /// <summary>
        /// Moves the video to the monitor's element; the video counts as added, and is out, once that element
        /// exists.
        /// </summary>
        public void SwitchElement(ElementCreationMonitor elementCreationMonitor)
        {
            elementCreationMonitor?.WindowCreatedTask.ContinueWith(t =>
            {
                _videoAdded.TrySetResult(true);
                if (!IsDisposed)
                {
                    Receiver?.OnOut();
                }
            }, TaskContinuationOptions.OnlyOnRanToCompletion);
        }

        public Task Stop()
        {
            PlayParameter current = _playbackController.LastRequestedPlayParameter;
            return _playbackController.Pause(current.GetCurrentPlaybackTime(_clock));
        }

        public Task ShowHideSpinner(bool show)
        {
            return Task.CompletedTask;
        }

        public void EnableDisableLiveTimestamp(bool enable)
        {
        }

        public void ShowLatencyMeasurementTool(bool show)
        {
        }

        public void ConfigureOnvifAnalyticsOverlays(bool? showActiveOverlays, bool? showBoundingBoxes, bool? showDetectionZones,
            bool? showCountingLines, bool? showCountingLineCounts)
        {
        }

        public void NotifyPtzStartedOrStopped(bool started, Instant time)
        {
        }

        public void JoinSyncPlaybackGroup()
        {
            IsPartOfSyncPlaybackGroup = true;
        }

        public void LeaveSyncPlaybackGroup()
        {
            IsPartOfSyncPlaybackGroup = false;
        }

        public Task EnterGap()
        {
            return _playbackController.EnterGap();
        }

        public Task ExitGap()
        {
            return _playbackController.ExitGap();
        }

        /// <summary>
        /// Switches to the lighter stream (the controller's own choice when the client is overloaded).
        /// </summary>
        public Task DowngradeVideoQuality()
        {
            IsSelfDowngraded = true;
            return Task.CompletedTask;
        }

        public Task UpgradeVideoQuality()
        {
            IsSelfDowngraded = false;
            return Task.CompletedTask;
        }

        public Task RestoreVideoQuality()
        {
            IsSelfDowngraded = false;
            return Task.CompletedTask;
        }

        public Task DrawOverlay(OverlayDrawing overlay)
        {
            lock (_overlays)
            {
                _overlays[overlay.OverlayId] = overlay;
            }
            return Task.CompletedTask;
        }

        public Task UpdateOverlay(OverlayDrawing overlay)
        {
            return DrawOverlay(overlay);
        }

        public Task<bool> RemoveOverlay(string overlayId)
        {
            lock (_overlays)
            {
                return Task.FromResult(overlayId != null && _overlays.Remove(overlayId));
            }
        }

        public Task RemoveAllOverlays()
        {
            lock (_overlays)
            {
                _overlays.Clear();
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// The stand-in decodes nothing: while playing it reports its nominal frame rate and the frames that
        /// rate gives since the call-up, and nothing received over the network.
        /// </summary>
        public Task<Option<VideoStatistics>> GetVideoStats(bool includeCallupTiming)
        {
            if (IsDisposed)
            {
                return Task.FromResult(Option<VideoStatistics>.None);
            }

            bool playing = !_playbackController.LastRequestedPlayParameter.IsPaused();
            double frameRate = playing ? TimeSpan.TicksPerSecond / (double)Dranetia.Phoenix.UI.Tucson.Core.PlaybackController.FrameInterval.BclCompatibleTicks : 0;
            Instant now = _clock.GetCurrentInstant();
            int decodedFrames = (int)((now - _createdAt).TotalSeconds * frameRate);
            CallupTiming callupTiming = includeCallupTiming ? new CallupTiming(_createdAt, now) : null;
            var stats = new VideoStatistics(0, 0, false, 0, decodedFrames, false, callupTiming, 0,
                new Framerates(frameRate, frameRate), new DisplayJitter(0, 0));
            return Task.FromResult(Option.Create(stats));
        }

        public VideoDetail GetVideoDetail()
        {
            Instant lastFrame = _playbackController.LastRequestedPlayParameter.GetCurrentPlaybackTime(_clock);
            Uri.TryCreate(EndPoint?.Uri ?? string.Empty, UriKind.Absolute, out Uri url);
            return new VideoDetail(lastFrame, 30, Size.Empty) { Url = url };
        }

        public Task UpdateVideoInformation(CancellationToken cancellationToken = default(CancellationToken))
        {
            return Task.CompletedTask;
        }

        public bool IsValidForVideoId(int videoId)
        {
            return videoId == Id;
        }

        public Task Reset()
        {
            return _playbackController.Play(_playbackController.LastRequestedPlayParameter, false);
        }

        public void Rotate(VideoRotation rotation)
        {
        }

        public void SetOverlayVisibility(bool visible, bool animate)
        {
        }

        public void ShowAnalyticsDrawingDataOverlay(bool show)
        {
        }

        public void ShowSimpleMotionOverlay(bool show)
        {
        }

        /// <summary>
        /// Nothing is decoded, so there is no frame to take: the result is null.
        /// </summary>
        public Task<SnapshotInfo> TakeStreamSnapshot(CancellationToken cancellationToken)
        {
            return Task.FromResult<SnapshotInfo>(null);
        }

        public Task DisposeAsync()
        {
            IsDisposed = true;
            _videoAdded.TrySetCanceled();
            _clockTimer.Dispose();
            return Task.CompletedTask;
        }

        private void ReportPlayingPosition()
        {
            PlayParameter current = _playbackController.LastRequestedPlayParameter;
            if (!current.IsPaused())
            {
                OnPosition(current.GetCurrentPlaybackTime(_clock));
            }
        }

        private void OnPosition(Instant position)
        {
            if (!IsDisposed)
            {
                _timestampProvider?.Publish(Id, new StreamTime(position));
            }
        }
    }
}
