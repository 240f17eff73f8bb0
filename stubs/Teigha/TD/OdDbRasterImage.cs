// Stand-in for the Teigha (ODA) SDK: a raster image entity spanning its origin and two vectors.
using Teigha.Core;

namespace Teigha.TD
{
    public class OdDbRasterImage : OdDbEntity
    {
        public enum ImageDisplayOpt
        {
            kShow = 1,
            kShowUnAligned = 2,
            kClip = 4,
            kTransparent = 8
        }

        private OdGePoint3d _origin = new OdGePoint3d();
        private OdGeVector3d _u = new OdGeVector3d(1, 0, 0);
        private OdGeVector3d _v = new OdGeVector3d(0, 1, 0);

        public OdDbObjectId ImageDefId { get; private set; }

        public static OdDbRasterImage createObject() => new OdDbRasterImage();

        public void setImageDefId(OdDbObjectId imageDefId) => ImageDefId = imageDefId;

        public bool setOrientation(OdGePoint3d origin, OdGeVector3d u, OdGeVector3d v)
        {
            _origin = new OdGePoint3d(origin.x, origin.y, origin.z);
            _u = new OdGeVector3d(u.x, u.y, u.z);
            _v = new OdGeVector3d(v.x, v.y, v.z);
            return true;
        }

        public void setDisplayOpt(ImageDisplayOpt option, bool value)
        {
        }

        public override void geomExtentsBestFit(OdGeExtents3d extents)
        {
            extents.addPoint(_origin);
            extents.addPoint(_origin + _u);
            extents.addPoint(_origin + _v);
            extents.addPoint(_origin + _u + _v);
        }

        protected override void CopyReferences(OdDbDatabase target, System.Collections.Generic.Dictionary<OdDbObject, OdDbObject> copies)
        {
            ImageDefId = ImageDefId == null ? null : Copy(ImageDefId.Target, target, copies).objectId();
        }
    }
}
