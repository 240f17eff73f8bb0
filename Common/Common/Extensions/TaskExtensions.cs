using System;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Logging;

namespace Dranetia.Phoenix.Common.Extensions
{
    public static class TaskExtensions
    {
        /// <summary>
        /// Lets a task run on without awaiting it; a fault is logged. The task returned never faults.
        /// </summary>
        public static async Task RunAsync(this Task task)
        {
            try
            {
                await task.ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Log.WarnException(e);
            }
        }

        /// <summary>
        /// Lets a task run on without awaiting it, as <see cref="RunAsync"/> does.
        /// </summary>
        public static void Forget(this Task task)
        {
            task.RunAsync();
        }

        /// <summary>
        /// Waits for the task, or ends with OperationCanceledException as soon as the token is
        /// cancelled; the task itself keeps running.
        /// </summary>
        public static async Task AllowCancelToInterrupt(this Task task, System.Threading.CancellationToken cancellationToken)
        {
            var cancelled = new TaskCompletionSource<bool>();
            using (cancellationToken.Register(() => cancelled.TrySetResult(true)))
            {
                if (await Task.WhenAny(task, cancelled.Task) != task)
                {
                    throw new System.OperationCanceledException(cancellationToken);
                }
            }
            await task;
        }
    }
}
