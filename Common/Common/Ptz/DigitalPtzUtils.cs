using System;
using System.Windows;

namespace Dranetia.Phoenix.Common.Ptz
{
    /// <summary>
    /// Digital zoom arithmetic in fractions of the frame (0..1).
    /// </summary>
    public static class DigitalPtzUtils
    {
        /// <summary>
        /// The crop of a frame that is not cropped.
        /// </summary>
        public static readonly Rect EmptyRect = Rect.Empty;

        /// <summary>
        /// The crop around center at the zoom level (1 = whole frame): a crop of 1/zoom of the frame
        /// each way, moved inside the frame where the center is near an edge. Hands back the crop's
        /// height, width, left and top, in that order.
        /// </summary>
        public static void ComputeCropBoundPoints(Point center, double zoomLevel, out double cropHeight, out double cropWidth,
            out double left, out double top)
        {
            double size = 1 / Math.Max(1, zoomLevel);
            cropWidth = size;
            cropHeight = size;
            left = Math.Min(Math.Max(center.X - size / 2, 0), 1 - size);
            top = Math.Min(Math.Max(center.Y - size / 2, 0), 1 - size);
        }
    }
}
