using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using Dranetia.Phoenix.Common.Windows;

namespace Dranetia.Phoenix.Common.PerMonitorDpi
{
    /// <summary>
    /// Keeps a window sharp and correctly sized when it moves to a monitor of another DPI: on
    /// WM_DPICHANGED the window takes the size and place Windows suggests and its content is scaled
    /// from the DPI it was laid out for to the monitor's.
    /// </summary>
    public class PerMonitorDpiBehavior
    {
        private const int WM_DPICHANGED = 0x02E0;

        private readonly Window _window;
        private double _systemDpi = 96;

        public PerMonitorDpiBehavior(Window window)
        {
            _window = window;
            _window.SourceInitialized += OnSourceInitialized;
        }

        private void OnSourceInitialized(object sender, EventArgs e)
        {
            _window.SourceInitialized -= OnSourceInitialized;
            var source = (HwndSource)PresentationSource.FromVisual(_window);
            if (source?.CompositionTarget != null)
            {
                _systemDpi = 96 * source.CompositionTarget.TransformToDevice.M11;
            }
            source?.AddHook(WndProc);
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_DPICHANGED)
            {
                // The low word of wParam is the new horizontal DPI; lParam points to the suggested
                // window rectangle in device pixels.
                var newDpi = (double)(wParam.ToInt64() & 0xFFFF);
                var rect = (RECT)Marshal.PtrToStructure(lParam, typeof(RECT));
                Win32.SetWindowPos(hwnd, IntPtr.Zero, rect.Left, rect.Top, rect.Width, rect.Height, SetWindowPosFlags.NoZOrder | SetWindowPosFlags.NoActivate);

                if (VisualTreeHelper.GetChildrenCount(_window) > 0 && VisualTreeHelper.GetChild(_window, 0) is FrameworkElement root)
                {
                    var scale = newDpi / _systemDpi;
                    root.LayoutTransform = Math.Abs(scale - 1) < 0.001 ? Transform.Identity : new ScaleTransform(scale, scale);
                }
                handled = true;
            }
            return IntPtr.Zero;
        }
    }
}
