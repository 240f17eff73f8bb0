/*
 * Adapts an ITucsonController to IPlaybackController. Playback calls such as play, pause, step,
 * queue, gap handling and live mode go straight to the PlaybackController that the Tucson
 * controller exposed when the wrapper was built. The actual playback time and reset go to the
 * Tucson controller itself, which supplies video detail and reset. The wrapper adds no state of
 * its own beyond these two references.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.UI.Tucson.Core;
using Functional.Option;
using NodaTime;

namespace Dranetia.Phoenix.UI.Playback.Managers
{
    /// <summary>
    /// This class serves to provide a layer of abstraction to the Ops center
    /// Core players, and can turn whatever player (Either a Tucson player, or a 
    /// hardware decoder) can be driven by playback calls from the MonitorCell
    /// or VideoCellPlaybackManager.
    /// </summary>
    public class PlayableWrapper : IPlaybackController
    {
        /// <summary>
        /// Read once in the constructor, so every forwarding method uses this same instance even if
        /// the Tucson controller later exposes a different one.
        /// </summary>
        private readonly IPlaybackController _playbackController;
        private readonly ITucsonController _tucsonController;

        /// <summary>
        /// The Tucson controller is dereferenced here, so passing null throws a
        /// NullReferenceException during construction.
        /// </summary>
        public PlayableWrapper(ITucsonController tucsonController)
        {
            _playbackController = tucsonController.PlaybackController;
            _tucsonController = tucsonController;
        }

        public PlayParameter LastRequestedPlayParameter
        {
            get
            {
                return _playbackController.LastRequestedPlayParameter;
            }
        }

        /// <inheritdoc />
        public Instant GetCurrentPlaybackTime()
        {
            return _playbackController.GetCurrentPlaybackTime();
        }

        /// <inheritdoc />
        public Task GoLive()
        {
            return _playbackController.GoLive();
        }

        /// <inheritdoc />
        public Task SetLowLatencyMode(bool isLowLatency)
        {
            return _playbackController.SetLowLatencyMode(isLowLatency);
        }

        /// <inheritdoc />
        public Task Pause(Instant time)
        {
            return _playbackController.Pause(time);
        }

        /// <inheritdoc />
        public Task Play(PlayParameter param, bool retain = false)
        {
            return _playbackController.Play(param, retain);
        }

        /// <inheritdoc />
        public Task Play(Instant time, double speed = 1.0, bool waitForOut = false)
        {
            return _playbackController.Play(time, speed, waitForOut);
        }

        /// <inheritdoc />
        public Task StepBackward(Instant time)
        {
            return _playbackController.StepBackward(time);
        }

        /// <inheritdoc />
        public Task StepForward(Instant time)
        {
            return _playbackController.StepForward(time);
        }

        /// <inheritdoc />
        public Task StepFrameForward()
        {
            return _playbackController.StepFrameForward();
        }

        /// <inheritdoc />
        public Task Queue(PlayParameter param)
        {
            return _playbackController.Queue(param);
        }

        /// <inheritdoc />
        public Task EnterGap()
        {
            return _playbackController.EnterGap();
        }

        /// <inheritdoc />
        public Task ExitGap()
        {
            return _playbackController.ExitGap();
        }
        
        /// <inheritdoc />
        public async Task<Option<NodaTime.Instant>> GetActualPlaybackTime(CancellationToken cancellationToken)
        {
            // The controller is asked to refresh its video information before the detail is read,
            // and the cancellation token is passed through to that refresh.
            await _tucsonController.UpdateVideoInformation(cancellationToken);
            VideoDetail info = _tucsonController.GetVideoDetail();
            // A null detail becomes Option.None rather than an exception; otherwise the result
            // holds the time of the last frame.
            return info != null ? Option.Create(info.LastFrameTime) : Option.None;
        }
        
        /// <summary>
        /// If there is no controller, the null-conditional call and the fallback return a completed
        /// Task&lt;bool&gt; holding false, so callers always get a task to await.
        /// </summary>
        public Task Reset() => _tucsonController?.Reset() ?? Task.FromResult(false);
    }
}
