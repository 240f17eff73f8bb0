using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Dranetia.Phoenix.Common.Paging
{
    /// <summary>
    /// A collection of a system's resources whose pages are added as they are loaded.
    /// </summary>
    public class AsyncVirtualizingCollection<T> : IAsyncCollection<T>
    {
        private readonly List<T> _items = new List<T>();

        public void Clear()
        {
            lock (_items)
            {
                _items.Clear();
            }
        }

        public void AddRange(IEnumerable<T> items)
        {
            lock (_items)
            {
                _items.AddRange(items);
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            lock (_items)
            {
                return _items.ToList().GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
