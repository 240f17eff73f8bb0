using System.Collections.Generic;

namespace Dranetia.Phoenix.Common
{
    /// <summary>
    /// Makes key/value pairs with the types inferred (what .NET Core's KeyValuePair.Create does).
    /// </summary>
    public static class KeyValuePair
    {
        public static KeyValuePair<TKey, TValue> Create<TKey, TValue>(TKey key, TValue value)
        {
            return new KeyValuePair<TKey, TValue>(key, value);
        }

        /// <summary>
        /// The pairs as a dictionary; a later pair with the same key replaces an earlier one.
        /// </summary>
        public static Dictionary<TKey, TValue> ToDictionary<TKey, TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> pairs)
        {
            var dictionary = new Dictionary<TKey, TValue>();
            foreach (var pair in pairs)
            {
                dictionary[pair.Key] = pair.Value;
            }
            return dictionary;
        }
    }
}
