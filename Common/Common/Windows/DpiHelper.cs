using System;
using System.Windows;

namespace Dranetia.Phoenix.Common.Windows
{
    /// <summary>
    /// Converts between physical pixels and WPF units at the system DPI (at 144 DPI, 300 pixels are
    /// 200 units).
    /// </summary>
    public static class DpiHelper
    {
        private const double DEFAULT_DPI = 96;

        /// <summary>
        /// Measured once, on first use, from the screen's device context (a zero handle), and then
        /// kept for the whole process.
        /// </summary>
        private static readonly Lazy<Vector> _scale = new Lazy<Vector>(() =>
        {
            using (var graphics = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
            {
                return new Vector(graphics.DpiX / DEFAULT_DPI, graphics.DpiY / DEFAULT_DPI);
            }
        });

        public static Point DevicePixelsToLogical(Point devicePoint)
        {
            return new Point(devicePoint.X / _scale.Value.X, devicePoint.Y / _scale.Value.Y);
        }

        public static Rect DeviceRectToLogical(Rect deviceRect)
        {
            var topLeft = DevicePixelsToLogical(deviceRect.TopLeft);
            var bottomRight = DevicePixelsToLogical(deviceRect.BottomRight);
            // Each corner converts on its own: at 120 DPI (scale 1.25), (100,100)-(500,300)
            // becomes (80,80)-(400,240).
            return new Rect(topLeft, bottomRight);
        }
    }
}
