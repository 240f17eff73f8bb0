using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Dranetia.Phoenix.UI.InputDevices
{
    /// <summary>
    /// A stack that keeps at most its size of entries: pushing onto a full stack drops the oldest.
    /// Enumerates newest first; pushes may come from any thread.
    /// </summary>
    public class LimitedSizeStack<T> : IEnumerable<T>
    {
        private readonly LinkedList<T> _items = new LinkedList<T>();
        private readonly int _maxSize;

        public LimitedSizeStack(int maxSize)
        {
            _maxSize = maxSize;
        }

        public int Count
        {
            get
            {
                lock (_items)
                {
                    return _items.Count;
                }
            }
        }

        public void Push(T item)
        {
            lock (_items)
            {
                _items.AddFirst(item);
                while (_items.Count > _maxSize)
                {
                    _items.RemoveLast();
                }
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
