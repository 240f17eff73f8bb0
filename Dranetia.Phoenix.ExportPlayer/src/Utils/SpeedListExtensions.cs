using System.Collections.Generic;

namespace Dranetia.Phoenix.ExportPlayer.Utils
{
    public static class SpeedListExtensions
    {
        /// <summary>
        /// The speed after the current one in the list; the first when the current one is not in it, and the last
        /// (the same) when it is the last.
        /// </summary>
        public static double Next(this IList<double> speeds, double current)
        {
            int index = speeds.IndexOf(current);
            if (index < 0)
            {
                return speeds[0];
            }
            return speeds[System.Math.Min(index + 1, speeds.Count - 1)];
        }
    }
}
