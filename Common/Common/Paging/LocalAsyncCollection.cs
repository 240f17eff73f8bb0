using System.Collections.Generic;

namespace Dranetia.Phoenix.Common.Paging
{
    /// <summary>
    /// An async collection whose items are all here already (one page of pageCount): nothing is loaded later.
    /// </summary>
    public class LocalAsyncCollection<T> : AsyncVirtualizingCollection<T>
    {
        public LocalAsyncCollection(IEnumerable<T> items, int pageCount)
        {
            AddRange(items);
        }
    }
}
