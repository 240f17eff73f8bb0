// Stand-in for the Teigha (ODA) SDK: a placed block with attributes.
using System;
using System.Collections.Generic;
using System.Linq;
using Teigha.Core;

namespace Teigha.TD
{
    public class OdDbBlockReference : OdDbEntity
    {
        private List<OdDbEntity> _attributes = new List<OdDbEntity>();
        private OdGePoint3d _position = new OdGePoint3d();
        private OdGeScale3d _scale = new OdGeScale3d(1, 1, 1);
        private double _rotation;
        private OdDbBlockTableRecord _block;

        public static OdDbBlockReference createObject() => new OdDbBlockReference();

        public void setBlockTableRecord(OdDbObjectId blockId) => _block = (OdDbBlockTableRecord)blockId.safeOpenObject();

        public OdDbObjectId blockTableRecord() => _block?.objectId();

        public void setScaleFactors(OdGeScale3d scale) => _scale = new OdGeScale3d(scale.sx, scale.sy, scale.sz);

        public void setRotation(double radians) => _rotation = radians;

        public double rotation() => _rotation;

        public void setPosition(OdGePoint3d position) => _position = new OdGePoint3d(position.x, position.y, position.z);

        public OdGePoint3d position() => new OdGePoint3d(_position.x, _position.y, _position.z);

        public OdDbObjectId appendAttribute(OdDbAttribute attribute)
        {
            attribute.Database = Database;
            _attributes.Add(attribute);
            return attribute.objectId();
        }

        public OdDbObjectIterator attributeIterator() => new OdDbObjectIterator(_attributes, true);

        /// <summary>
        /// The block's entity extents, moved from the block origin and scaled, rotated and placed
        /// at the position.
        /// </summary>
        public override void geomExtentsBestFit(OdGeExtents3d extents)
        {
            if (_block == null)
            {
                return;
            }

            var inBlock = new OdGeExtents3d();
            foreach (var entity in _block.Entities.Where(e => !e.isErased()))
            {
                entity.geomExtentsBestFit(inBlock);
            }

            if (!inBlock.isValidExtents())
            {
                return;
            }

            var origin = _block.origin();
            var min = inBlock.minPoint();
            var max = inBlock.maxPoint();
            double cos = Math.Cos(_rotation);
            double sin = Math.Sin(_rotation);
            foreach (var (x, y) in new[] { (min.x, min.y), (max.x, min.y), (min.x, max.y), (max.x, max.y) })
            {
                double sx = (x - origin.x) * _scale.sx;
                double sy = (y - origin.y) * _scale.sy;
                extents.addPoint(new OdGePoint3d(_position.x + sx * cos - sy * sin, _position.y + sx * sin + sy * cos, _position.z));
            }
        }

        protected override void CopyReferences(OdDbDatabase target, Dictionary<OdDbObject, OdDbObject> copies)
        {
            _block = Copy(_block, target, copies);
            _attributes = _attributes.Where(a => !a.isErased()).Select(a => Copy(a, target, copies)).ToList();
        }
    }
}
