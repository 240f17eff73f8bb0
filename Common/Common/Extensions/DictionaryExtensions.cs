using System.Collections.Generic;
using System.Linq;

namespace Dranetia.Phoenix.Common.Extensions
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// The key of the first entry holding the value; throws InvalidOperationException when no
        /// entry holds it.
        /// </summary>
        public static TKey KeyByValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TValue value)
        {
            return dictionary.First(pair => EqualityComparer<TValue>.Default.Equals(pair.Value, value)).Key;
        }

        /// <summary>
        /// The value under the key, or the default given when the key is not there.
        /// </summary>
        public static TValue Find<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue = default(TValue))
        {
            return dictionary.TryGetValue(key, out TValue value) ? value : defaultValue;
        }

        /// <summary>
        /// Sets the value under the key, adding the key when it is missing.
        /// </summary>
        public static void AddOrUpdate<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            dictionary[key] = value;
        }

        /// <summary>
        /// Removes the key; returns the value it held, or the default when it held none.
        /// </summary>
        public static TValue FindAndRemove<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            if (dictionary.TryGetValue(key, out var value) && dictionary.Remove(key))
            {
                return value;
            }
            return default(TValue);
        }

        /// <summary>
        /// Adds the value under the key unless the key is held already; true when added.
        /// </summary>
        public static bool TryAdd<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            if (dictionary.ContainsKey(key))
            {
                return false;
            }
            dictionary.Add(key, value);
            return true;
        }
    }
}
