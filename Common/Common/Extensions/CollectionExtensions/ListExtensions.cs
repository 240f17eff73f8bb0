using System.Collections.Generic;

namespace Dranetia.Phoenix.Common.Extensions.CollectionExtensions
{
    /// <summary>
    /// Helpers over lists seen through their interface.
    /// </summary>
    public static class ListExtensions
    {
        /// <summary>
        /// Appends the items in order.
        /// </summary>
        public static void AddRange<T>(this IList<T> list, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                list.Add(item);
            }
        }
    }
}
