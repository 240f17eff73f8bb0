using Dranetia.Phoenix.Common.Collections;
using Dranetia.Phoenix.Common.Threading;

namespace Dranetia.Phoenix.Common.Extensions
{
    /// <summary>
    /// The observable collection that holds a data source's clips and bookmarks; changes may come from
    /// several threads.
    /// </summary>
    public class RangedBatchedObservableCollection<T> : SynchronizedObservableCollection<T>
    {
        public static RangedBatchedObservableCollection<T> Create(IDispatcher dispatcher)
        {
            return new RangedBatchedObservableCollection<T>();
        }
    }
}
