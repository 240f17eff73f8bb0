// Stand-in for the Teigha (ODA) SDK: a 4x4 transformation matrix.
using System;

namespace Teigha.Core
{
    public class OdGeMatrix3d : OdRxObject
    {
        internal readonly double[,] M = new double[4, 4];

        public OdGeMatrix3d()
        {
            for (int i = 0; i < 4; i++)
            {
                M[i, i] = 1;
            }
        }

        internal static OdGeMatrix3d Translation(double x, double y, double z)
        {
            var m = new OdGeMatrix3d();
            m.M[0, 3] = x;
            m.M[1, 3] = y;
            m.M[2, 3] = z;
            return m;
        }

        internal static OdGeMatrix3d Scaling(double x, double y, double z)
        {
            var m = new OdGeMatrix3d();
            m.M[0, 0] = x;
            m.M[1, 1] = y;
            m.M[2, 2] = z;
            return m;
        }

        public static OdGeMatrix3d operator *(OdGeMatrix3d a, OdGeMatrix3d b)
        {
            var r = new OdGeMatrix3d();
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    double sum = 0;
                    for (int k = 0; k < 4; k++)
                    {
                        sum += a.M[i, k] * b.M[k, j];
                    }

                    r.M[i, j] = sum;
                }
            }

            return r;
        }

        /// <summary>
        /// Gauss-Jordan elimination; a singular matrix throws.
        /// </summary>
        public OdGeMatrix3d inverse()
        {
            var a = (double[,])M.Clone();
            var r = new OdGeMatrix3d();
            for (int col = 0; col < 4; col++)
            {
                int pivot = col;
                for (int row = col + 1; row < 4; row++)
                {
                    if (Math.Abs(a[row, col]) > Math.Abs(a[pivot, col]))
                    {
                        pivot = row;
                    }
                }

                if (Math.Abs(a[pivot, col]) < 1e-300)
                {
                    throw new OdError("eNotInvertible");
                }

                for (int j = 0; j < 4; j++)
                {
                    (a[col, j], a[pivot, j]) = (a[pivot, j], a[col, j]);
                    (r.M[col, j], r.M[pivot, j]) = (r.M[pivot, j], r.M[col, j]);
                }

                double d = a[col, col];
                for (int j = 0; j < 4; j++)
                {
                    a[col, j] /= d;
                    r.M[col, j] /= d;
                }

                for (int row = 0; row < 4; row++)
                {
                    if (row == col)
                    {
                        continue;
                    }

                    double f = a[row, col];
                    for (int j = 0; j < 4; j++)
                    {
                        a[row, j] -= f * a[col, j];
                        r.M[row, j] -= f * r.M[col, j];
                    }
                }
            }

            return r;
        }
    }
}
