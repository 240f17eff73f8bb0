using System.Reactive.Concurrency;
using System.Threading;

namespace Dranetia.Phoenix.Common.Threading
{
    /// <summary>
    /// Schedulers over the current synchronization context (the UI thread) and named background threads.
    /// </summary>
    public class SchedulerFactory : ISchedulerFactory
    {
        public IScheduler GetUIScheduler()
        {
            var context = SynchronizationContext.Current;
            return context == null ? (IScheduler)Scheduler.Default : new SynchronizationContextScheduler(context);
        }

        public IScheduler GetNewThreadScheduler(string name)
        {
            return new EventLoopScheduler(start => new Thread(start) { Name = name, IsBackground = true });
        }

        /// <summary>
        /// One named background thread that runs the scheduled work in order; disposing the
        /// scheduler ends the thread.
        /// </summary>
        public IScheduler GetEventLoopScheduler(string name)
        {
            return new EventLoopScheduler(start => new Thread(start) { Name = name, IsBackground = true });
        }

        public IScheduler GetThreadPoolScheduler()
        {
            return ThreadPoolScheduler.Instance;
        }

        public IActionDelayer GetActionDelayer(System.TimeSpan delay, bool runImmediately, bool keepInvoking)
        {
            return new ActionDelayer(delay, runImmediately, keepInvoking);
        }
    }
}
