using System;
using System.Reactive.Concurrency;
using Dranetia.Phoenix.Common.Logging;

namespace Dranetia.Phoenix.Common.Processes
{
    /// <summary>
    /// Runs an action on the scheduler once the watched process has exited, for example to end a
    /// child process whose parent is gone.
    /// </summary>
    public class ProcessExitMonitor
    {
        private readonly Action _onExit;
        private readonly IScheduler _scheduler;

        public ProcessExitMonitor(Action onExit, IScheduler scheduler)
        {
            _onExit = onExit;
            _scheduler = scheduler;
        }

        public void Start(IProcess process)
        {
            process.Exited += (s, e) => OnExited(process);

            // The process may have ended before the handler was attached.
            if (process.HasExited)
            {
                OnExited(process);
            }
        }

        private void OnExited(IProcess process)
        {
            Log.Info($"Process {process.Id} has exited.");
            _scheduler.Schedule(_onExit);
        }
    }
}
