using System.Collections.Generic;
using System.Linq;

namespace Dranetia.Phoenix.Common.Collections
{
    /// <summary>
    /// A thread-safe map from a key to several values.
    /// </summary>
    public class ConcurrentLookup<TKey, TValue>
    {
        private readonly Dictionary<TKey, List<TValue>> _values = new Dictionary<TKey, List<TValue>>();
        private readonly object _lock = new object();

        public void Add(TKey key, TValue value)
        {
            lock (_lock)
            {
                if (!_values.TryGetValue(key, out var list))
                {
                    list = new List<TValue>();
                    _values[key] = list;
                }
                list.Add(value);
            }
        }

        public bool Remove(TKey key, TValue value)
        {
            lock (_lock)
            {
                if (!_values.TryGetValue(key, out var list) || !list.Remove(value))
                {
                    return false;
                }
                if (list.Count == 0)
                {
                    _values.Remove(key);
                }
                return true;
            }
        }

        /// <summary>
        /// A copy of the values held under the key; empty when there are none.
        /// </summary>
        public IEnumerable<TValue> Find(TKey key)
        {
            lock (_lock)
            {
                return _values.TryGetValue(key, out var list) ? list.ToList() : new List<TValue>();
            }
        }
    }
}
