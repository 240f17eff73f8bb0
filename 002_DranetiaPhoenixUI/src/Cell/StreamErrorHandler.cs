using System;
using System.Reactive.Concurrency;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.UI.Tucson.Core;

namespace Dranetia.Phoenix.UI.Cell
{
    /// <summary>
    /// Tries to bring back a cell's failed stream: after a pause it restarts the decoding of the
    /// same video, if the cell still shows that video with the error.
    /// </summary>
    public class StreamErrorHandler
    {
        /// <summary>
        /// How long the stream is left alone before it is restarted.
        /// </summary>
        internal static readonly TimeSpan RECOVERY_DELAY = TimeSpan.FromSeconds(5);

        private readonly IHaveTucsonController _cell;
        private readonly ICanDoPlayback _playback;
        private readonly VideoInfo _videoInfo;
        private readonly IScheduler _scheduler;

        public StreamErrorHandler(VideoCellViewModelBase cell, VideoInfo videoInfo, IScheduler scheduler)
        {
            _cell = cell;
            _playback = cell;
            _videoInfo = videoInfo;
            _scheduler = scheduler;
        }

        public void AttemptRecovery()
        {
            _scheduler.Schedule(RECOVERY_DELAY, Recover);
        }

        private void Recover()
        {
            ITucsonController controller = _cell.TucsonController;
            if (controller == null || controller.IsDisposed)
            {
                return;
            }

            // The cell moved on to another video, or the stream came back by itself.
            if (_videoInfo != null && !controller.IsValidForVideoId(_videoInfo.VideoId))
            {
                return;
            }

            if (_playback.StreamErrorMessage == null || _playback.StreamErrorMessage.StreamError == StreamError.None)
            {
                return;
            }

            Log.Info($"Restarting the stream of video {controller.Id} after {_playback.StreamErrorMessage.StreamError}.");
            controller.Reset().RunAsync();
        }
    }
}
