using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace Dranetia.Phoenix.Common.Extensions
{
    public static class WindowExtensions
    {
        /// <summary>
        /// Renders the window in software, for windows shown over video surfaces.
        /// </summary>
        public static void ForceSoftwareRenderingForWindow(this Window window)
        {
            if (PresentationSource.FromVisual(window) is HwndSource source && source.CompositionTarget != null)
            {
                source.CompositionTarget.RenderMode = RenderMode.SoftwareOnly;
            }
        }

        private const int GWL_STYLE = -16;
        private const int WS_MAXIMIZEBOX = 0x10000;
        private const int WS_MINIMIZEBOX = 0x20000;

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// Gives the window its maximize and minimize buttons (and the matching system commands) or
        /// takes them away; called once its handle exists (SourceInitialized).
        /// </summary>
        public static void SetWindowOptions(this Window window, bool canMaximize, bool canMinimize = false)
        {
            var hwnd = new WindowInteropHelper(window).Handle;
            if (hwnd == IntPtr.Zero)
            {
                return;
            }
            var style = GetWindowLong(hwnd, GWL_STYLE);
            style = canMaximize ? style | WS_MAXIMIZEBOX : style & ~WS_MAXIMIZEBOX;
            style = canMinimize ? style | WS_MINIMIZEBOX : style & ~WS_MINIMIZEBOX;
            SetWindowLong(hwnd, GWL_STYLE, style);
        }

        /// <summary>
        /// Sets the given position and size values; a null value stays as it is.
        /// </summary>
        public static void MoveAndResizeWindow(this Window window, double? left = null, double? top = null,
            double? width = null, double? height = null)
        {
            if (left.HasValue) window.Left = left.Value;
            if (top.HasValue) window.Top = top.Value;
            if (width.HasValue && width.Value > 0) window.Width = width.Value;
            if (height.HasValue && height.Value > 0) window.Height = height.Value;
        }

        /// <summary>
        /// The screen that holds the largest part of the window.
        /// </summary>
        public static System.Windows.Forms.Screen GetScreen(this Window window)
        {
            return System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(window).Handle);
        }

        /// <summary>
        /// Where the window is on the desktop.
        /// </summary>
        public static Rect GetWindowRect(this Window window)
        {
            return new Rect(window.Left, window.Top, window.ActualWidth, window.ActualHeight);
        }

        /// <summary>
        /// The window's handle (IntPtr.Zero before it is shown).
        /// </summary>
        public static IntPtr Hwnd(this Window window)
        {
            return window == null ? IntPtr.Zero : new WindowInteropHelper(window).Handle;
        }

        /// <summary>
        /// Whether the window is the one the user works in (the foreground window of Windows).
        /// </summary>
        public static bool IsForegroundWindow(this Window window)
        {
            var handle = window.Hwnd();
            return handle != IntPtr.Zero && handle == Windows.Win32.GetForegroundWindow();
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetWindowText(IntPtr hWnd, System.Text.StringBuilder text, int maxCount);

        /// <summary>
        /// The title of the foreground window of Windows, whichever program it belongs to.
        /// </summary>
        public static string GetForegroundWindowTitle()
        {
            var title = new System.Text.StringBuilder(256);
            GetWindowText(Windows.Win32.GetForegroundWindow(), title, title.Capacity);
            return title.ToString();
        }

        /// <summary>
        /// The top of the window on the screen (in device-independent units); unlike Top this holds for a maximized
        /// window too.
        /// </summary>
        public static double GetActualTop(this Window window)
        {
            if (window.WindowState != WindowState.Maximized)
            {
                return window.Top;
            }
            var source = PresentationSource.FromVisual(window);
            Point topLeft = window.PointToScreen(new Point(0, 0));
            return source?.CompositionTarget != null ? source.CompositionTarget.TransformFromDevice.Transform(topLeft).Y : topLeft.Y;
        }

        /// <summary>
        /// How much of the other window this window covers, as a percentage (0-100) of the other window's area.
        /// </summary>
        public static double GetOverlappedAreaAsPercentage(this Window window, Window other)
        {
            var otherRect = other.GetWindowRect();
            var overlap = Rect.Intersect(window.GetWindowRect(), otherRect);
            if (overlap.IsEmpty || otherRect.Width <= 0 || otherRect.Height <= 0)
            {
                return 0;
            }
            return overlap.Width * overlap.Height * 100 / (otherRect.Width * otherRect.Height);
        }

        /// <summary>
        /// Whether both windows are mostly on the same screen.
        /// </summary>
        public static bool IsOnSameScreen(this Window window, Window other)
        {
            return Equals(window.GetScreen()?.DeviceName, other.GetScreen()?.DeviceName);
        }

        /// <summary>
        /// Whether a window shown to be maximized did not end up maximized.
        /// </summary>
        public static bool HasMaximizeFailed(this Window window)
        {
            return window.IsVisible && window.WindowState != WindowState.Maximized;
        }

        /// <summary>
        /// Centres the window on the work area of the primary screen.
        /// </summary>
        public static void CenterWindowOnScreen(this Window window)
        {
            Rect workArea = SystemParameters.WorkArea;
            window.Left = workArea.Left + (workArea.Width - window.ActualWidth) / 2;
            window.Top = workArea.Top + (workArea.Height - window.ActualHeight) / 2;
        }
    }
}
