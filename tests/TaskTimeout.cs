using System;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.Tests
{
    /// <summary>
    /// Waits for a task a bounded time, so a hang fails the test instead of stopping the run.
    /// </summary>
    public static class TaskTimeout
    {
        public static async Task WithTimeout(this Task task, int seconds = 10)
        {
            if (await Task.WhenAny(task, Task.Delay(TimeSpan.FromSeconds(seconds))) != task)
            {
                throw new TimeoutException();
            }
        }

        public static async Task<T> WithTimeout<T>(this Task<T> task, int seconds = 10)
        {
            await ((Task)task).WithTimeout(seconds);
            return await task;
        }
    }
}
