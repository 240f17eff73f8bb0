/*
 * Keeps one drawing object id per string key, so callers can look up, rekey, replace or drop the
 * block reference stored under a key. Replacing a key's id with a different one erases the old
 * object from the drawing before storing the new id. Removal only disposes the id handle. Dispose
 * disposes every stored id but leaves the map filled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Teigha.TD;

namespace Dranetia.Phoenix.Maps.Oda
{
     public class BlockReferenceMap : IEnumerable<OdDbObjectId>, IDisposable
    {
        private readonly Dictionary<string, OdDbObjectId> _map;

        public BlockReferenceMap()
        {
            _map = new Dictionary<string, OdDbObjectId>();
        }

        public void AddOrUpdate(string id, OdDbObjectId newOid)
        {
            if (_map.TryGetValue(id, out var oldOid))
            {
                // Re-adding the same id under its key skips the erase, so the object stays in the
                // drawing.
                if (newOid != oldOid)
                {
                    using (var object1 = oldOid.safeOpenObject(OpenMode.kForWrite))
                    {
                        object1.erase();
                        oldOid.Dispose();
                    }
                }
            }

            _map[id] = newOid;
        }

        public OdDbBlockReference GetBlockRef(string id, OpenMode mode = OpenMode.kForRead)
        {
            // A missing key throws from the dictionary indexer, and an object that is not a block
            // reference fails the cast.
            return (OdDbBlockReference)_map[id].safeOpenObject(mode);
        }

        public void UpdateBlockReferenceKey(string oldId, string newId)
        {
            // An entry already stored under newId is replaced without being erased or disposed.
            if (_map.TryGetValue(oldId, out var id) && _map.Remove(oldId))
            {
                _map[newId] = id;
            }
        }

        public void RemoveBlockReference(string id)
        {
            if (_map.TryGetValue(id, out var oid))
            {
                _map.Remove(id);
                oid.Dispose();
            }
        }

        public void Dispose()
        {
            foreach (var oid in _map.Values)
            {
                oid.Dispose();
            }
        }

        public IEnumerator<OdDbObjectId> GetEnumerator()
        {
            return _map.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _map.Values.GetEnumerator();
        }
    }
}
