using System.Windows;

namespace Dranetia.Phoenix.Common.Extensions
{
    public static class RectExtensions
    {
        public static Point GetCenter(this Rect rect)
        {
            // (10, 20, 100, 50) gives (60, 45).
            return new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
        }

        /// <summary>
        /// A screen rectangle (System.Drawing) as a WPF Rect.
        /// </summary>
        public static Rect ToRect(this System.Drawing.Rectangle rectangle)
        {
            // The values are copied as they are; pixels are not turned into device-independent
            // units.
            return new Rect(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }
    }
}
