using System.Collections.Generic;
using System.Collections.Specialized;

namespace Dranetia.Phoenix.Common.Collections
{
    /// <summary>
    /// An observable list that can take many items in one change.
    /// </summary>
    public interface IRangedObservableCollection<T> : IList<T>, INotifyCollectionChanged
    {
        void AddRange(IEnumerable<T> items);
    }
}
