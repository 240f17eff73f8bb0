// Stand-in for the Teigha (ODA) SDK: a block: an origin and its entities.
using System.Collections.Generic;
using System.Linq;
using Teigha.Core;

namespace Teigha.TD
{
    public class OdDbBlockTableRecord : OdDbSymbolTableRecord
    {
        private List<OdDbEntity> _entities = new List<OdDbEntity>();
        private OdGePoint3d _origin = new OdGePoint3d();

        public static OdDbBlockTableRecord createObject() => new OdDbBlockTableRecord();

        internal IList<OdDbEntity> Entities => _entities;

        public OdDbObjectId appendOdDbEntity(OdDbEntity entity)
        {
            entity.Database = Database;
            _entities.Add(entity);
            return entity.objectId();
        }

        public void setOrigin(OdGePoint3d origin) => _origin = new OdGePoint3d(origin.x, origin.y, origin.z);

        public OdGePoint3d origin() => new OdGePoint3d(_origin.x, _origin.y, _origin.z);

        /// <summary>
        /// atBeginning is ignored here, but the SDK starts at the last entity when it is false.
        /// </summary>
        public OdDbObjectIterator newIterator(bool atBeginning = true, bool skipDeleted = true) => new OdDbObjectIterator(_entities, skipDeleted);

        protected override void CopyReferences(OdDbDatabase target, Dictionary<OdDbObject, OdDbObject> copies)
        {
            _entities = _entities.Where(e => !e.isErased()).Select(e => Copy(e, target, copies)).ToList();
        }
    }
}
