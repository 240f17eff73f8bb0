using System.Reactive.Concurrency;

namespace Dranetia.Phoenix.Common.Threading
{
    /// <summary>
    /// Hands out the Rx schedulers the client runs its timers on.
    /// </summary>
    public interface ISchedulerFactory
    {
        IScheduler GetUIScheduler();

        IScheduler GetNewThreadScheduler(string name);

        IScheduler GetEventLoopScheduler(string name);

        IScheduler GetThreadPoolScheduler();

        IActionDelayer GetActionDelayer(System.TimeSpan delay, bool runImmediately, bool keepInvoking);
    }
}
