using System;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.Common.Threading
{
    /// <summary>
    /// Runs work through an IDispatcher and hands back a task for it.
    /// </summary>
    public static class DispatcherInvokeExtensions
    {
        public static Task InvokeAsync(this IDispatcher dispatcher, Action action)
        {
            try
            {
                dispatcher.Dispatch(action);
                return Task.CompletedTask;
            }
            catch (Exception ex)
            {
                return Task.FromException(ex);
            }
        }

        /// <summary>
        /// The priority is the WPF dispatcher's business; through an IDispatcher the action runs as
        /// any other.
        /// </summary>
        public static Task InvokeAsync(this IDispatcher dispatcher, Action action, System.Windows.Threading.DispatcherPriority priority)
        {
            return dispatcher.InvokeAsync(action);
        }

        public static Task<T> InvokeAsync<T>(this IDispatcher dispatcher, Func<T> func, System.Windows.Threading.DispatcherPriority priority)
        {
            return dispatcher.InvokeAsync(func);
        }

        /// <summary>
        /// As above; the source file and line name the caller for instrumentation.
        /// </summary>
        public static Task InvokeAsync(this IDispatcher dispatcher, Action action, System.Windows.Threading.DispatcherPriority priority,
            string callerFile, int callerLine)
        {
            return dispatcher.InvokeAsync(action);
        }

        public static Task<T> InvokeAsync<T>(this IDispatcher dispatcher, Func<T> func, System.Windows.Threading.DispatcherPriority priority,
            string callerFile, int callerLine)
        {
            return dispatcher.InvokeAsync(func);
        }

        /// <summary>
        /// Runs the action on the UI thread; the priority is the WPF dispatcher's business.
        /// </summary>
        public static void Dispatch(this IDispatcher dispatcher, Action action, System.Windows.Threading.DispatcherPriority priority)
        {
            dispatcher.Dispatch(action);
        }

        public static Task<T> InvokeAsync<T>(this IDispatcher dispatcher, Func<T> func)
        {
            try
            {
                return Task.FromResult(dispatcher.Dispatch(func));
            }
            catch (Exception ex)
            {
                return Task.FromException<T>(ex);
            }
        }
    }
}
