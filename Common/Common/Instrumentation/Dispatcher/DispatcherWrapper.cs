using System;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Dranetia.Phoenix.Common.Instrumentation.Dispatcher
{
    /// <summary>
    /// Runs work on a dispatcher: inline when the caller is already on the dispatcher's thread, queued otherwise, or
    /// always queued (at the given priority) when forceDispatch is set.
    /// </summary>
    public static class DispatcherWrapper
    {
        /// <summary>
        /// Whether dispatched work is timed for the logs (the client's EnabledDispatcherTiming setting).
        /// </summary>
        public static bool TimingEnabled { get; set; }

        public static void Invoke(Action action, System.Windows.Threading.Dispatcher dispatcher,
            DispatcherPriority priority = DispatcherPriority.Normal, bool forceDispatch = false)
        {
            if (!forceDispatch && dispatcher.CheckAccess())
            {
                action();
                return;
            }
            dispatcher.Invoke(action, priority);
        }

        public static Task InvokeAsync(Action action, System.Windows.Threading.Dispatcher dispatcher,
            DispatcherPriority priority = DispatcherPriority.Normal, bool forceDispatch = false)
        {
            if (!forceDispatch && dispatcher.CheckAccess())
            {
                action();
                return Task.CompletedTask;
            }
            return dispatcher.InvokeAsync(action, priority).Task;
        }

        public static Task<TResult> InvokeAsync<TResult>(Func<TResult> func, System.Windows.Threading.Dispatcher dispatcher,
            DispatcherPriority priority = DispatcherPriority.Normal, bool forceDispatch = false)
        {
            if (!forceDispatch && dispatcher.CheckAccess())
            {
                return Task.FromResult(func());
            }
            return dispatcher.InvokeAsync(func, priority).Task;
        }
    }
}
