using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Dranetia.Phoenix.Common.Collections
{
    /// <summary>
    /// A thread-safe stack holding at most a fixed number of items: pushing onto a full stack drops the oldest item.
    /// Enumerates a snapshot, newest first.
    /// </summary>
    public class ConcurrentFixSizedStack<T> : IEnumerable<T>
    {
        /// <summary>
        /// First is the newest item. The list itself is the lock.
        /// </summary>
        private readonly LinkedList<T> _items = new LinkedList<T>();
        private readonly int _maxSize;

        public ConcurrentFixSizedStack(int maxSize)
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
                // With a max size of 0 even the item just pushed is dropped, leaving the stack
                // empty.
                while (_items.Count > _maxSize)
                {
                    _items.RemoveLast();
                }
            }
        }

        public bool TryPop(out T item)
        {
            lock (_items)
            {
                if (_items.Count == 0)
                {
                    item = default(T);
                    return false;
                }
                item = _items.First.Value;
                _items.RemoveFirst();
                return true;
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            lock (_items)
            {
                // A copy, so callers can enumerate while others push or pop.
                return _items.ToList().GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
