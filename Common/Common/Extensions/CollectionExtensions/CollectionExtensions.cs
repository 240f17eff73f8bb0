using System.Collections.Generic;

namespace Dranetia.Phoenix.Common.Extensions.CollectionExtensions
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// The index of the first item equal to the given one, or -1.
        /// </summary>
        public static int IndexOf<T>(this IReadOnlyList<T> list, T item)
        {
            var comparer = EqualityComparer<T>.Default;
            for (int i = 0; i < list.Count; i++)
            {
                if (comparer.Equals(list[i], item))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
