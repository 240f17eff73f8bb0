using System.Windows;

namespace Dranetia.Phoenix.Common.Extensions
{
    public static class SizeExtensions
    {
        /// <summary>
        /// The point as fractions (0.0 to 1.0) of the size's width and height.
        /// </summary>
        public static Point GetPointInPercentages(this Size size, Point point)
        {
            return new Point(point.X / size.Width, point.Y / size.Height);
        }

        /// <summary>
        /// Width times height, e.g. 1920 x 1080 gives 2073600.
        /// </summary>
        public static double GetArea(this Size size)
        {
            return size.Width * size.Height;
        }
    }
}
