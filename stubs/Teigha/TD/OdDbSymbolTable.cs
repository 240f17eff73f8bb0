// Stand-in for the Teigha (ODA) SDK: a symbol table of named records.
using System;
using System.Collections.Generic;
using System.Linq;
using Teigha.Core;

namespace Teigha.TD
{
    public class OdDbSymbolTable : OdDbObject
    {
        private List<OdDbSymbolTableRecord> _records = new List<OdDbSymbolTableRecord>();

        /// <summary>
        /// A name already held by a record that is not erased throws.
        /// </summary>
        public OdDbObjectId add(OdDbSymbolTableRecord record)
        {
            if (has(record.getName()))
            {
                throw new OdError($"eDuplicateRecordName: {record.getName()}");
            }

            record.Database = Database;
            _records.Add(record);
            return record.objectId();
        }

        public bool has(string name) => _records.Any(r => !r.isErased() && string.Equals(r.getName(), name, StringComparison.OrdinalIgnoreCase));

        public OdDbObjectId getAt(string name) => _records.FirstOrDefault(r => !r.isErased() && string.Equals(r.getName(), name, StringComparison.OrdinalIgnoreCase))?.objectId();

        public OdDbSymbolTableIterator newIterator() => new OdDbSymbolTableIterator(_records);

        protected override void CopyReferences(OdDbDatabase target, Dictionary<OdDbObject, OdDbObject> copies)
        {
            _records = _records.Where(r => !r.isErased()).Select(r => Copy(r, target, copies)).ToList();
        }
    }
}
