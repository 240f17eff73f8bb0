// Stand-in for the Teigha (ODA) SDK: a 3D bounding box.
using System;

namespace Teigha.Core
{
    public class OdGeExtents3d : OdRxObject
    {
        private OdGePoint3d _min;
        private OdGePoint3d _max;

        public OdGeExtents3d()
        {
        }

        public OdGeExtents3d(OdGePoint3d min, OdGePoint3d max)
        {
            set(min, max);
        }

        public bool isValidExtents() => _min != null;

        public void set(OdGePoint3d min, OdGePoint3d max)
        {
            _min = new OdGePoint3d(min.x, min.y, min.z);
            _max = new OdGePoint3d(max.x, max.y, max.z);
        }

        public void addPoint(OdGePoint3d p)
        {
            if (_min == null)
            {
                set(p, p);
                return;
            }

            _min = new OdGePoint3d(Math.Min(_min.x, p.x), Math.Min(_min.y, p.y), Math.Min(_min.z, p.z));
            _max = new OdGePoint3d(Math.Max(_max.x, p.x), Math.Max(_max.y, p.y), Math.Max(_max.z, p.z));
        }

        public OdGePoint3d minPoint() => _min == null ? new OdGePoint3d() : new OdGePoint3d(_min.x, _min.y, _min.z);

        public OdGePoint3d maxPoint() => _max == null ? new OdGePoint3d() : new OdGePoint3d(_max.x, _max.y, _max.z);
    }
}
