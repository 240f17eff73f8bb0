using System;

namespace Dranetia.Phoenix.Common.Extensions
{
    public static class MathExtensions
    {
        public static double DegreesToRadians(this double degrees)
        {
            // 180 degrees gives π, 90 gives π/2.
            return degrees * Math.PI / 180.0;
        }
    }
}
