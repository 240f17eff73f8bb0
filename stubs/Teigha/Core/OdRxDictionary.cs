// Stand-in for the Teigha (ODA) SDK: a property dictionary.
using System.Collections.Generic;

namespace Teigha.Core
{
    public class OdRxDictionary : OdRxObject
    {
        private readonly Dictionary<string, OdRxObject> _items = new Dictionary<string, OdRxObject>();

        public void putAt(string key, OdRxObject value) => _items[key] = value;

        public bool has(string key) => _items.ContainsKey(key);

        public OdRxObject getAt(string key) => _items.TryGetValue(key, out var value) ? value : null;
    }
}
