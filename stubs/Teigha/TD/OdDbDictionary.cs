// Stand-in for the Teigha (ODA) SDK: a named object dictionary.
using System.Collections.Generic;
using System.Linq;

namespace Teigha.TD
{
    public class OdDbDictionary : OdDbObject
    {
        private Dictionary<string, OdDbObject> _items = new Dictionary<string, OdDbObject>();

        public OdDbObjectId setAt(string key, OdDbObject value)
        {
            value.Database = Database;
            _items[key] = value;
            return value.objectId();
        }

        /// <summary>
        /// Null when there is no such entry.
        /// </summary>
        public OdDbObjectId getAt(string key) => _items.TryGetValue(key, out var value) && !value.isErased() ? value.objectId() : null;

        protected override void CopyReferences(OdDbDatabase target, Dictionary<OdDbObject, OdDbObject> copies)
        {
            _items = _items.ToDictionary(p => p.Key, p => Copy(p.Value, target, copies));
        }
    }
}
