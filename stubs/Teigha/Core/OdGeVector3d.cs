// Stand-in for the Teigha (ODA) SDK: a 3D vector.
namespace Teigha.Core
{
    public class OdGeVector3d : OdRxObject
    {
        public OdGeVector3d()
        {
        }

        public OdGeVector3d(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public double x { get; set; }
        public double y { get; set; }
        public double z { get; set; }

        /// <summary>
        /// Transforms this vector in place (translation does not apply to vectors) and returns it.
        /// </summary>
        public OdGeVector3d transformBy(OdGeMatrix3d m)
        {
            double nx = m.M[0, 0] * x + m.M[0, 1] * y + m.M[0, 2] * z;
            double ny = m.M[1, 0] * x + m.M[1, 1] * y + m.M[1, 2] * z;
            double nz = m.M[2, 0] * x + m.M[2, 1] * y + m.M[2, 2] * z;
            x = nx;
            y = ny;
            z = nz;
            return this;
        }

        public static OdGeVector3d operator -(OdGeVector3d a, OdGeVector3d b) => new OdGeVector3d(a.x - b.x, a.y - b.y, a.z - b.z);
    }
}
