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
        /// Runs the asynchronous action on the two items of each pair in turn, each after the last finished.
        /// </summary>
        public static System.Threading.Tasks.Task ForEachAsync<T1, T2>(this IEnumerable<Tuple<T1, T2>> source, Func<T1, T2, System.Threading.Tasks.Task> action)
        {
            return source.ForEachAsync(pair => action(pair.Item1, pair.Item2));
        }

        /// <summary>
        /// The first element of an untyped sequence that is a T and matches the predicate, or the default.
        /// </summary>
        public static T FirstOrDefault<T>(this System.Collections.IEnumerable source, Func<T, bool> predicate)
        {
            foreach (object item in source)
            {
                if (item is T typed && predicate(typed))
                {
                    return typed;
                }
            }
            return default(T);
        }

        /// <summary>
        /// True when any element of an untyped sequence matches the predicate.
        /// </summary>
        public static bool Any(this System.Collections.IEnumerable source, Func<object, bool> predicate)
        {
            foreach (object item in source)
            {
                if (predicate(item))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The distinct elements in a set.
        /// </summary>
        public static HashSet<T> ToSet<T>(this IEnumerable<T> source)
        {
            return new HashSet<T>(source);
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
            int maxDegreeOfParallelism = 8, System.Threading.CancellationToken cancellationToken = default)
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

        public static System.Collections.ObjectModel.ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        {
            return new System.Collections.ObjectModel.ObservableCollection<T>(source);
        }

        public static IEnumerable<T> WhereNotNull<T>(this IEnumerable<T> source) where T : class
        {
            foreach (var item in source)
            {
                if (item != null)
                {
                    yield return item;
                }
            }
        }

        public static bool IsValidIndex<T>(this ICollection<T> collection, int index)
        {
            return collection != null && index >= 0 && index < collection.Count;
        }
    }
}
