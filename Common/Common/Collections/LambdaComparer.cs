using System;
using System.Collections.Generic;

namespace Dranetia.Phoenix.Common.Collections
{
    /// <summary>
    /// Compares items by a key taken from each.
    /// </summary>
    public static class LambdaComparer
    {
        public static IEqualityComparer<T> Create<T, TKey>(Func<T, TKey> keySelector)
        {
            return new KeyComparer<T, TKey>(keySelector);
        }

        private class KeyComparer<T, TKey> : IEqualityComparer<T>
        {
            private readonly Func<T, TKey> _keySelector;

            public KeyComparer(Func<T, TKey> keySelector)
            {
                _keySelector = keySelector;
            }

            public bool Equals(T x, T y)
            {
                // Two nulls are equal, null never equals an item, and the key selector is never
                // called with null.
                if (x == null || y == null)
                {
                    return x == null && y == null;
                }
                return EqualityComparer<TKey>.Default.Equals(_keySelector(x), _keySelector(y));
            }

            public int GetHashCode(T obj)
            {
                if (obj == null)
                {
                    return 0;
                }
                var key = _keySelector(obj);
                // Null items and null keys hash to 0, in line with how Equals treats them.
                return key == null ? 0 : EqualityComparer<TKey>.Default.GetHashCode(key);
            }
        }
    }
}
