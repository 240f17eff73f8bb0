using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.Common.Extensions
{
    public static class AsyncEnumerableExtensions
    {
        /// <summary>
        /// Starts the asynchronous selector on every element at once and gives their results, in the order of the
        /// elements, when all have finished.
        /// </summary>
        public static Task<TResult[]> SelectAsync<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, Task<TResult>> selector)
        {
            return Task.WhenAll(source.Select(selector));
        }
    }
}
