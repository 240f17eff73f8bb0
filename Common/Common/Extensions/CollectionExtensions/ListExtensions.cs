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

        /// <summary>
        /// The item at the index, or the default when the index is outside the list.
        /// </summary>
        public static T Get<T>(this IList<T> list, int index)
        {
            return list != null && index >= 0 && index < list.Count ? list[index] : default(T);
        }

        /// <summary>
        /// Puts the item first.
        /// </summary>
        public static void AddHead<T>(this IList<T> list, T item)
        {
            list.Insert(0, item);
        }
    }
}
