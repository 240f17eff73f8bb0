using System;
using System.Collections.Generic;

namespace Dranetia.Phoenix.Common.Extensions.CollectionExtensions
{
    /// <summary>
    /// Helpers over sequences.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Runs the action on each element in order.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }

        /// <summary>
        /// Starts the task for each element and completes when all of them have.
        /// </summary>
        public static System.Threading.Tasks.Task ForEachTask<T>(this IEnumerable<T> source, Func<T, System.Threading.Tasks.Task> func)
        {
            var tasks = new List<System.Threading.Tasks.Task>();
            foreach (var item in source)
            {
                tasks.Add(func(item));
            }
            return System.Threading.Tasks.Task.WhenAll(tasks);
        }
    }
}
