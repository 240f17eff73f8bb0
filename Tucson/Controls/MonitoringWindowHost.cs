using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using CommonServiceLocator;
using Dranetia.Phoenix.Interfaces.Windows;

namespace Dranetia.Phoenix.UI.Tucson.Controls
{
    /// <summary>
    /// The area a plug-in's window is placed in: hosts a plain native child window and hands its handle on through
    /// <see cref="WindowHandle"/> (0 while no window exists). Moves and resizes of the window are reported to the
    /// <see cref="IWindowDimensionChangeProvider"/>, so the plug-in's window follows the cell.
    /// </summary>
    public class MonitoringWindowHost : HwndHost
    {
        public static readonly DependencyProperty WindowHandleProperty = DependencyProperty.Register(nameof(WindowHandle),
            typeof(int), typeof(MonitoringWindowHost), new FrameworkPropertyMetadata(0));

        private const int WS_CHILD = 0x40000000;
        private const int WS_VISIBLE = 0x10000000;
        private const int WS_CLIPCHILDREN = 0x02000000;
        private const int WS_CLIPSIBLINGS = 0x04000000;

        /// <summary>
        /// The handle of the hosted window (0 when none).
        /// </summary>
        public int WindowHandle
        {
            get => (int)GetValue(WindowHandleProperty);
            set => SetValue(WindowHandleProperty, value);
        }

        protected override HandleRef BuildWindowCore(HandleRef hwndParent)
        {
            var hwnd = CreateWindowEx(0, "static", string.Empty, WS_CHILD | WS_VISIBLE | WS_CLIPCHILDREN | WS_CLIPSIBLINGS,
                0, 0, (int)Math.Max(1, ActualWidth), (int)Math.Max(1, ActualHeight), hwndParent.Handle, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            WindowHandle = hwnd.ToInt32();
            return new HandleRef(this, hwnd);
        }

        protected override void DestroyWindowCore(HandleRef hwnd)
        {
            WindowHandle = 0;
            DestroyWindow(hwnd.Handle);
        }

        protected override void OnWindowPositionChanged(Rect rcBoundingBox)
        {
            base.OnWindowPositionChanged(rcBoundingBox);
            if (Handle != IntPtr.Zero && ServiceLocator.IsLocationProviderSet)
            {
                ServiceLocator.Current.GetInstance<IWindowDimensionChangeProvider>()?.OnDimensionChanged(Handle);
            }
        }

        [DllImport("user32.dll", EntryPoint = "CreateWindowEx", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CreateWindowEx(int dwExStyle, string lpszClassName, string lpszWindowName, int style,
            int x, int y, int width, int height, IntPtr hwndParent, IntPtr hMenu, IntPtr hInst, IntPtr pvParam);

        [DllImport("user32.dll", EntryPoint = "DestroyWindow", CharSet = CharSet.Unicode)]
        private static extern bool DestroyWindow(IntPtr hwnd);
    }
}
