using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.Common.Threading
{
    public static class TaskUtils
    {
        /// <summary>
        /// Waits until the condition holds, checking it every pollMilliseconds, for at most
        /// timeoutMilliseconds; true when it held.
        /// </summary>
        public static async Task<bool> WaitOnCondition(int timeoutMilliseconds, int pollMilliseconds, Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds >= timeoutMilliseconds)
                {
                    return false;
                }
                await Task.Delay(pollMilliseconds);
            }
            return true;
        }
    }
}
