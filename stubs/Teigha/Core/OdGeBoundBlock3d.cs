// Stand-in for the Teigha (ODA) SDK: a bounding block.
namespace Teigha.Core
{
    public class OdGeBoundBlock3d : OdRxObject
    {
        internal OdGePoint3d Min { get; private set; } = new OdGePoint3d();
        internal OdGePoint3d Max { get; private set; } = new OdGePoint3d();

        public void set(OdGePoint3d min, OdGePoint3d max)
        {
            Min = new OdGePoint3d(min.x, min.y, min.z);
            Max = new OdGePoint3d(max.x, max.y, max.z);
        }
    }
}
