using System;
using System.Reactive.Concurrency;

namespace Dranetia.Phoenix.Common.Threading
{
    /// <summary>
    /// Runs one action again and again on a scheduler, one interval apart, until stopped.
    /// </summary>
    public class ActionScheduler
    {
        private readonly IScheduler _scheduler;
        private readonly TimeSpan _interval;
        private readonly object _sync = new object();
        private IDisposable _schedule;

        public ActionScheduler(IScheduler scheduler, TimeSpan interval)
        {
            _scheduler = scheduler;
            _interval = interval;
        }

        public bool IsRunning
        {
            get
            {
                lock (_sync)
                {
                    return _schedule != null;
                }
            }
        }

        /// <summary>
        /// Runs the action one interval from now and every interval after that; replaces an action already running.
        /// </summary>
        public void Start(Action action)
        {
            lock (_sync)
            {
                _schedule?.Dispose();
                _schedule = _scheduler.SchedulePeriodic(_interval, action);
            }
        }

        public void Stop()
        {
            lock (_sync)
            {
                _schedule?.Dispose();
                _schedule = null;
            }
        }
    }
}
