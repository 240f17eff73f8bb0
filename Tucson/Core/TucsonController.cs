// Stand-in for a video of the video engine (decoder and renderer): a plain replacement that lets the client's code run.
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using NodaTime;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Interfaces.Devices;
using Dranetia.Phoenix.UI.Tucson.Core.Immersive;

namespace Dranetia.Phoenix.UI.Tucson.Core
{
    /// <summary>
    /// Stand-in for a video of the video engine: it keeps the playback requests, overlay settings and the
    /// immersive view state and reports the media time reached; no video is decoded or drawn.
    /// </summary>
    public class TucsonController : ITucsonController
    {
        private static int _lastId;

        private readonly IClock _clock;
        private readonly ITimestampProvider _timestampProvider;
        private readonly PlaybackController _playbackController;
        private readonly Timer _clockTimer;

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

        public VideoRotation Rotation { get; private set; }

        public bool IsOverlayVisible { get; private set; }

        public bool IsAnalyticsDrawingDataOverlayShown { get; private set; }

        public bool IsSimpleMotionOverlayShown { get; private set; }

        public bool IsDisposed { get; private set; }

        public VideoDetail GetVideoDetail()
        {
            Instant lastFrame = _playbackController.LastRequestedPlayParameter.GetCurrentPlaybackTime(_clock);
            return new VideoDetail(lastFrame, 30, Size.Empty);
        }

        public Task UpdateVideoInformation(CancellationToken cancellationToken = default(CancellationToken))
        {
            return Task.CompletedTask;
        }

        public bool IsValidForVideoId(int videoId)
        {
            return videoId == Id;
        }

        public void Reset()
        {
            _playbackController.Play(_playbackController.LastRequestedPlayParameter, false);
        }

        public void Rotate(VideoRotation rotation)
        {
            Rotation = rotation;
        }

        public void SetOverlayVisibility(bool visible, bool animate)
        {
            IsOverlayVisible = visible;
        }

        public void ShowAnalyticsDrawingDataOverlay(bool show)
        {
            IsAnalyticsDrawingDataOverlayShown = show;
        }

        public void ShowSimpleMotionOverlay(bool show)
        {
            IsSimpleMotionOverlayShown = show;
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
