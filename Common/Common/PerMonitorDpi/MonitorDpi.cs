using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;

namespace Dranetia.Phoenix.Common.PerMonitorDpi
{
    /// <summary>
    /// The DPI of the monitor a window or a screen point is on; 96 is a scale ratio of 1.
    /// </summary>
    public static class MonitorDpi
    {
        private const double DEFAULT_DPI = 96.0;
        private const uint MONITOR_DEFAULTTONEAREST = 2;
        private const int MDT_EFFECTIVE_DPI = 0;

        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromPoint(System.Drawing.Point pt, uint flags);

        [DllImport("shcore.dll")]
        private static extern int GetDpiForMonitor(IntPtr monitor, int dpiType, out uint dpiX, out uint dpiY);

        /// <summary>
        /// The DPI the window is shown at.
        /// </summary>
        public static double GetDpiForWindow(Window window)
        {
            var source = window == null ? null : PresentationSource.FromVisual(window);
            if (source?.CompositionTarget == null)
            {
                return DEFAULT_DPI;
            }
            Matrix toDevice = source.CompositionTarget.TransformToDevice;
            return toDevice.M11 * DEFAULT_DPI;
        }

        public static double GetScaleRatioForWindow(Window window)
        {
            return GetDpiForWindow(window) / DEFAULT_DPI;
        }

        /// <summary>
        /// The scale ratio of the monitor nearest the screen point (in device pixels).
        /// </summary>
        public static double GetScaleRatioForPoint(Point point)
        {
            IntPtr monitor = MonitorFromPoint(new System.Drawing.Point((int)point.X, (int)point.Y), MONITOR_DEFAULTTONEAREST);
            if (monitor != IntPtr.Zero && GetDpiForMonitor(monitor, MDT_EFFECTIVE_DPI, out uint dpiX, out _) == 0)
            {
                return dpiX / DEFAULT_DPI;
            }
            return 1.0;
        }
    }
}
