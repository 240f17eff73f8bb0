// Stand-in for the Teigha (ODA) SDK: a 3D point.
namespace Teigha.Core
{
    public class OdGePoint3d : OdRxObject
    {
        public OdGePoint3d()
        {
        }

        public OdGePoint3d(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public double x { get; set; }
        public double y { get; set; }
        public double z { get; set; }

        /// <summary>
        /// Transforms this point in place and returns it.
        /// </summary>
        public OdGePoint3d transformBy(OdGeMatrix3d m)
        {
            double nx = m.M[0, 0] * x + m.M[0, 1] * y + m.M[0, 2] * z + m.M[0, 3];
            double ny = m.M[1, 0] * x + m.M[1, 1] * y + m.M[1, 2] * z + m.M[1, 3];
            double nz = m.M[2, 0] * x + m.M[2, 1] * y + m.M[2, 2] * z + m.M[2, 3];
            x = nx;
            y = ny;
            z = nz;
            return this;
        }

        public static OdGePoint3d operator +(OdGePoint3d p, OdGeVector3d v) => new OdGePoint3d(p.x + v.x, p.y + v.y, p.z + v.z);
    }
}
