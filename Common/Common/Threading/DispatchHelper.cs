using System;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Dranetia.Phoenix.Common.Threading
{
    /// <summary>
    /// Runs work on the thread of a dispatcher: at once when already there (or when there is no
    /// dispatcher, as without an Application), else by invoking it; the Async form always queues it
    /// at the given priority.
    /// </summary>
    public static class DispatchHelper
    {
        public static void DispatchIfNeeded(DispatcherObject target, Action action)
        {
            DispatchIfNeeded(target?.Dispatcher, action);
        }

        public static void DispatchIfNeeded(Dispatcher dispatcher, Action action)
        {
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke(action);
            }
        }

        public static T DispatchIfNeeded<T>(DispatcherObject target, Func<T> func)
        {
            return DispatchIfNeeded(target?.Dispatcher, func);
        }

        public static T DispatchIfNeeded<T>(Dispatcher dispatcher, Func<T> func)
        {
            return dispatcher == null || dispatcher.CheckAccess() ? func() : dispatcher.Invoke(func);
        }

        public static Task DispatchIfNeededAsync(DispatcherObject target, Action action,
            DispatcherPriority priority = DispatcherPriority.Normal)
        {
            var dispatcher = target?.Dispatcher;
            if (dispatcher == null)
            {
                action();
                return Task.CompletedTask;
            }
            return dispatcher.InvokeAsync(action, priority).Task;
        }
    }
}
