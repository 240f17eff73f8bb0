using System;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.Common.Threading.Tasks
{
    public static class TaskTimeoutExtensions
    {
        /// <summary>
        /// The task's result, or TimeoutException when it has not finished within the timeout.
        /// </summary>
        public static async Task<T> TimeoutAfter<T>(this Task<T> task, TimeSpan timeout)
        {
            await ((Task)task).TimeoutAfter(timeout);
            return await task;
        }

        /// <summary>
        /// Completes as the task does, or throws TimeoutException when it has not completed within the timeout.
        /// </summary>
        public static async Task TimeoutAfter(this Task task, TimeSpan timeout)
        {
            if (task == await Task.WhenAny(task, Task.Delay(timeout)).ConfigureAwait(false))
            {
                await task.ConfigureAwait(false);
                return;
            }
            throw new TimeoutException();
        }
    }
}
