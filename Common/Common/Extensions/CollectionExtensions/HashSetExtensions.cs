using System.Collections.Generic;

namespace Dranetia.Phoenix.Common.Extensions.CollectionExtensions
{
    public static class HashSetExtensions
    {
        /// <summary>
        /// Adds each item the set does not hold yet.
        /// </summary>
        public static void AddRange<T>(this HashSet<T> set, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                set.Add(item);
            }
        }
    }
}
