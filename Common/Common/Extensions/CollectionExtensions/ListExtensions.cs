using System.Collections.Generic;

namespace Dranetia.Phoenix.Common.Extensions.CollectionExtensions
{
    /// <summary>
    /// Helpers over lists seen through their interface.
    /// </summary>
    public static class ListExtensions
    {
        /// <summary>
        /// Adds the items one by one, in order (a set adds those it does not hold yet; an observable collection
        /// raises a change notification for each).
        /// </summary>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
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
