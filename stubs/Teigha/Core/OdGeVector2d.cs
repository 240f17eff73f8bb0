// Stand-in for the Teigha (ODA) SDK: a 2D vector.
namespace Teigha.Core
{
    public class OdGeVector2d : OdRxObject
    {
        public OdGeVector2d(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        public double x { get; set; }
        public double y { get; set; }
    }
}
