// Stand-in for the Teigha (ODA) SDK: scale factors.
namespace Teigha.Core
{
    public class OdGeScale3d : OdRxObject
    {
        public OdGeScale3d(double sx, double sy, double sz)
        {
            this.sx = sx;
            this.sy = sy;
            this.sz = sz;
        }

        public double sx { get; }
        public double sy { get; }
        public double sz { get; }
    }
}
