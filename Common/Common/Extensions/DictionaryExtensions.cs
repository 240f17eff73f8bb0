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
    }
}
