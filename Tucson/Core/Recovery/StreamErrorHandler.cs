using System;
using System.Reactive.Concurrency;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.DataTypes.Streaming;

namespace Dranetia.Phoenix.UI.Tucson.Core.Recovery
{
    /// <summary>
    /// Recovers a video from a recoverable stream error: after a pause, its controller restarts at the last request.
    /// </summary>
    public class StreamErrorHandler
    {
        private static readonly TimeSpan RETRY_DELAY = TimeSpan.FromSeconds(2);

        private readonly IHaveTucsonController _controllerProvider;
        private readonly VideoInfo _info;
        private readonly IScheduler _scheduler;

        public StreamErrorHandler(IHaveTucsonController controllerProvider, VideoInfo info, IScheduler scheduler)
        {
            _controllerProvider = controllerProvider;
            _info = info;
            _scheduler = scheduler;
        }

        public void AttemptRecovery()
        {
            ITucsonController controller = _controllerProvider.TucsonController;
            _scheduler.Schedule(RETRY_DELAY, () =>
            {
                // A cell that moved on to another video is left alone.
                if (controller != null && controller == _controllerProvider.TucsonController)
                {
                    Log.Debug($"Recovering video {_info?.VideoId}");
                    controller.Reset();
                }
            });
        }
    }
}
