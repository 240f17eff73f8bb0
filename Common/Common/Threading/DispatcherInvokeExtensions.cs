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
