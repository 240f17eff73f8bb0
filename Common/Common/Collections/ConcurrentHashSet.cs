using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Dranetia.Phoenix.Common.Collections
{
    /// <summary>
    /// A set that several threads may change at once.
    /// </summary>
    public class ConcurrentHashSet<T> : IEnumerable<T>
    {
        /// <summary>
        /// Only the keys matter; the byte value is a placeholder.
        /// </summary>
        private readonly ConcurrentDictionary<T, byte> _items = new ConcurrentDictionary<T, byte>();

        public int Count => _items.Count;

        public bool TryAdd(T item)
        {
            // False when the item is already there.
            return _items.TryAdd(item, 0);
        }

        public bool TryRemove(T item)
        {
            return _items.TryRemove(item, out _);
        }

        public bool Contains(T item)
        {
            return _items.ContainsKey(item);
        }

        public void Clear()
        {
            _items.Clear();
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Keys is a snapshot taken now; later changes don't show in it.
            return _items.Keys.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
