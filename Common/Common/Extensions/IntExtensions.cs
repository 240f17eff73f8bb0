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

        /// <summary>
        /// The next position in a cycle of count positions (after the last comes 0).
        /// </summary>
        public static int GetNextSequencingIndex(this int index, int count)
        {
            return count <= 0 ? 0 : (index + 1) % count;
        }

        /// <summary>
        /// The previous position in a cycle of count positions (before 0 comes the last).
        /// </summary>
        public static int GetPrevSequencingIndex(this int index, int count)
        {
            return count <= 0 ? 0 : ((index - 1) % count + count) % count;
        }
    }
}
