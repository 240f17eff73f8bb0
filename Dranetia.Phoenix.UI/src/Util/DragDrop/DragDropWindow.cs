/*
 * Shows a borderless, see-through, topmost window that is not listed in the taskbar. It holds a
 * styled Border of the requested size, centred on the mouse cursor. Once the native handle exists,
 * it adds the layered and transparent extended styles so mouse input passes through to whatever
 * lies beneath. UpdateWindowLocation divides the cursor's screen position by the monitor scale
 * ratio and subtracts half the size. GetPlacement reports the resulting bounds.
 */
using System.Windows;
using System.Windows.Interop;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.PerMonitorDpi;
using Dranetia.Phoenix.Common.Windows;

namespace Dranetia.Phoenix.UI.Util.DragDrop
{
    public class DragDropWindow : Window
    {
        private readonly double _cursorOffsetX;
        private readonly double _cursorOffsetY;
        /// <summary>
        /// Stays IntPtr.Zero until SourceInitialized has run and the native window handle exists.
        /// </summary>
        private System.IntPtr _handle = System.IntPtr.Zero;

        public DragDropWindow(FrameworkElement dragElement, double width, double height)
        {
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            AllowDrop = false;
            Background = null;
            IsHitTestVisible = false;
            SizeToContent = SizeToContent.WidthAndHeight;
            Topmost = true;
            ShowInTaskbar = false;

            //Ignore Mouse Clicks
            SourceInitialized += (sender, args) =>
            {
                var isource = (HwndSource)PresentationSource.FromVisual(this);
                if (isource != null)
                {
                    try
                    {
                        _handle = isource.Handle;
                        // The current extended style is read and the flags are ORed in before
                        // writing back, so bits already set by WPF are kept.
                        long exStyle = (long)Win32.GetWindowLongPtr(_handle, Win32.GWL_EXSTYLE);
                        exStyle |= Win32.WS_EX_LAYERED | Win32.WS_EX_TRANSPARENT;
                        Win32.SetWindowLongPtr(_handle, Win32.GWL_EXSTYLE, (System.IntPtr)exStyle);
                    }
                    catch (System.Exception e)
                    {
                        Log.DebugException("DragDropWindow.SourceInitialized", e);
                    }
                }
            };

            // FindResource throws if "DragWindowBorderStyle" cannot be found in the window's or
            // the application's resources.
            var descriptionWindow = new System.Windows.Controls.Border
            {
                Width = width,
                Height = height,
                Style = (Style)FindResource("DragWindowBorderStyle")
            };
            // Half the size becomes the offset so the Border centres on the cursor; for example,
            // 200 by 100 puts the top-left corner 100 left of and 50 above the cursor.
            _cursorOffsetX = width / 2.0;
            _cursorOffsetY = height / 2.0;
            Content = descriptionWindow;
            UpdateWindowLocation();
        }

        public void UpdateWindowLocation()
        {
            // We must account for the ScaleRatio or else the drag-drop tooltip window positioning (and drag and drop highlight) will be off.
            System.Windows.Point cursorPos = Win32.GetCursorPosition();
            // If the DPI lookup throws, the fallback of 1.0 leaves the cursor position unscaled.
            var scaleRatio = 1.0;
            try {
                scaleRatio = MonitorDpi.GetScaleRatioForPoint(cursorPos);
            }
            catch( System.Exception exc ) {
                Log.DebugException( exc );
            }
            // Example: a cursor at (3000, 1500) with scale ratio 1.5 gives (2000, 1000); with
            // offsets 100 and 50 this yields Left 1900 and Top 950.
            Left = (cursorPos.X / scaleRatio) - _cursorOffsetX;
            Top = (cursorPos.Y / scaleRatio) - _cursorOffsetY;
        }

        public Rect GetPlacement()
        {
            // ActualWidth and ActualHeight stay 0 until the window has been laid out.
            return new Rect(Left, Top, ActualWidth, ActualHeight);
        }
    }

}
