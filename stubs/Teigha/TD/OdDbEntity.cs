// Stand-in for the Teigha (ODA) SDK: an entity: layer, visibility and extents.
using Teigha.Core;

namespace Teigha.TD
{
    public class OdDbEntity : OdDbObject
    {
        private string _layer = "0";
        private Visibility _visibility = Visibility.kVisible;

        public void setDatabaseDefaults(OdDbDatabase db)
        {
            Database = db;
        }

        public void setVisibility(Visibility visibility) => _visibility = visibility;

        public Visibility visibility() => _visibility;

        public void setLayer(OdDbObjectId layerId)
        {
            _layer = ((OdDbLayerTableRecord)layerId.safeOpenObject()).getName();
        }

        public string layer() => _layer;

        /// <summary>
        /// Adds this entity's extents, in the coordinates of its owner, to the given box.
        /// </summary>
        public virtual void geomExtentsBestFit(OdGeExtents3d extents)
        {
        }
    }
}
