using System;
using Dranetia.Phoenix.Common.Collections;
using Dranetia.Phoenix.Common.Threading;

namespace Dranetia.Phoenix.Common.Extensions
{
    /// <summary>
    /// The observable collection that holds a data source's clips and bookmarks; changes may come from
    /// several threads.
    /// </summary>
    public class RangedBatchedObservableCollection<T> : BatchedObservableCollection<T>
    {
        public static new RangedBatchedObservableCollection<T> Create(IDispatcher dispatcher)
        {
            return new RangedBatchedObservableCollection<T>();
        }

        /// <summary>
        /// Removes every item that matches; returns how many went.
        /// </summary>
        public int RemoveAll(Func<T, bool> match)
        {
            return CollectionExtensions.ObservableCollectionExtensions.RemoveAll(this, match);
        }
    }
}
