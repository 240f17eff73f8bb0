using System.Collections.ObjectModel;

namespace Dranetia.Phoenix.Common.Extensions.CollectionExtensions
{
    public static class ObservableCollectionExtensions
    {
        /// <summary>
        /// Removes every item that matches; returns how many were removed.
        /// </summary>
        public static int RemoveAll<T>(this ObservableCollection<T> collection, System.Func<T, bool> match)
        {
            int removed = 0;
            // Walks backward so removing an item does not shift the indices still to visit. Each
            // removal raises its own change notification.
            for (int i = collection.Count - 1; i >= 0; i--)
            {
                if (match(collection[i]))
                {
                    collection.RemoveAt(i);
                    removed++;
                }
            }
            return removed;
        }
    }
}
