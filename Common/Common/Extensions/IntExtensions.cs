using System.Net;

namespace Dranetia.Phoenix.Common.Extensions
{
    public static class IntExtensions
    {
        /// <summary>
        /// True when the value lies between minimum and maximum, both included; by default the range of a
        /// server's TCP port (1 to 65535).
        /// </summary>
        public static bool WithinRange(this int value, int minimum = IPEndPoint.MinPort + 1, int maximum = IPEndPoint.MaxPort)
        {
            return value >= minimum && value <= maximum;
        }
    }
}
