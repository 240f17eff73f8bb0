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
        /// Runs the asynchronous action on each element in turn, each after the last finished.
        /// </summary>
        public static async System.Threading.Tasks.Task ForEachAsync<T>(this IEnumerable<T> source, Func<T, System.Threading.Tasks.Task> action)
        {
            foreach (T item in new List<T>(source))
            {
                await action(item);
            }
        }

        /// <summary>
        /// The elements in a set kept in the comparer's order.
        /// </summary>
        public static SortedSet<T> ToSortedSet<T>(this IEnumerable<T> source, IComparer<T> comparer)
        {
            return new SortedSet<T>(source, comparer);
        }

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
        /// Runs the function on the elements with at most maxDegreeOfParallelism running at once; the
        /// token stops elements not yet started.
        /// </summary>
        public static async System.Threading.Tasks.Task ParallelForEachAsync<T>(this IEnumerable<T> source, Func<T, System.Threading.Tasks.Task> func,
            int maxDegreeOfParallelism, System.Threading.CancellationToken cancellationToken)
        {
            using (var throttle = new System.Threading.SemaphoreSlim(maxDegreeOfParallelism))
            {
                var tasks = new List<System.Threading.Tasks.Task>();
                foreach (var item in source)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        break;
                    }
                    await throttle.WaitAsync().ConfigureAwait(false);
                    tasks.Add(System.Threading.Tasks.Task.Run(async () =>
                    {
                        try
                        {
                            await func(item).ConfigureAwait(false);
                        }
                        finally
                        {
                            throttle.Release();
                        }
                    }));
                }
                await System.Threading.Tasks.Task.WhenAll(tasks).ConfigureAwait(false);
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
