using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace Dranetia.Phoenix.Common.Components
{
    /// <summary>
    /// A window of the client's theme.
    /// </summary>
    public class ThemedWindow : Window
    {
        public static readonly DependencyProperty MaximizedWindowMarginProperty = DependencyProperty.Register(
            "MaximizedWindowMargin", typeof(Thickness), typeof(ThemedWindow), new PropertyMetadata(new Thickness()));

        /// <summary>
        /// The margin the window keeps around its content while maximized.
        /// </summary>
        public Thickness MaximizedWindowMargin
        {
            get { return (Thickness)GetValue(MaximizedWindowMarginProperty); }
            set { SetValue(MaximizedWindowMarginProperty, value); }
        }

        /// <summary>
        /// Set before the user's own action closes the window.
        /// </summary>
        public bool IsUserControlledClose { get; set; }

        /// <summary>
        /// Set before the program closes the window (for example at shutdown).
        /// </summary>
        public bool IsSystemControlledClose { get; set; }

        [StructLayout(LayoutKind.Sequential)]
        private struct MINMAXINFO
        {
            public System.Drawing.Point Reserved;
            public System.Drawing.Point MaxSize;
            public System.Drawing.Point MaxPosition;
            public System.Drawing.Point MinTrackSize;
            public System.Drawing.Point MaxTrackSize;
        }

        private static readonly Dranetia.Phoenix.Common.Windows.HT[,] _hitTestBorders =
        {
            { Dranetia.Phoenix.Common.Windows.HT.TOPLEFT, Dranetia.Phoenix.Common.Windows.HT.TOP, Dranetia.Phoenix.Common.Windows.HT.TOPRIGHT },
            { Dranetia.Phoenix.Common.Windows.HT.LEFT, Dranetia.Phoenix.Common.Windows.HT.CLIENT, Dranetia.Phoenix.Common.Windows.HT.RIGHT },
            { Dranetia.Phoenix.Common.Windows.HT.BOTTOMLEFT, Dranetia.Phoenix.Common.Windows.HT.BOTTOM, Dranetia.Phoenix.Common.Windows.HT.BOTTOMRIGHT }
        };

        /// <summary>
        /// Where on a chrome-drawn window the mouse is (both in WPF units): on a resize border or
        /// corner, on the caption (the chrome's caption height below the top border) or in the
        /// client area.
        /// </summary>
        public static Dranetia.Phoenix.Common.Windows.HT HitTestNca(System.Windows.Shell.WindowChrome chrome, Rect windowPosition, Point mousePosition)
        {
            if (chrome == null)
            {
                return Dranetia.Phoenix.Common.Windows.HT.CLIENT;
            }

            var border = chrome.ResizeBorderThickness;
            int row = 1;
            int column = 1;
            bool onResizeBorder = false;

            if (mousePosition.Y >= windowPosition.Top && mousePosition.Y < windowPosition.Top + border.Top + chrome.CaptionHeight)
            {
                onResizeBorder = mousePosition.Y < windowPosition.Top + border.Top;
                row = 0;
            }
            else if (mousePosition.Y < windowPosition.Bottom && mousePosition.Y >= windowPosition.Bottom - border.Bottom)
            {
                row = 2;
            }

            if (mousePosition.X >= windowPosition.Left && mousePosition.X < windowPosition.Left + border.Left)
            {
                column = 0;
            }
            else if (mousePosition.X < windowPosition.Right && mousePosition.X >= windowPosition.Right - border.Right)
            {
                column = 2;
            }

            // In the caption band but below the top border, the side borders still resize.
            if (row == 0 && column != 1 && !onResizeBorder)
            {
                row = 1;
            }

            var result = _hitTestBorders[row, column];
            if (result == Dranetia.Phoenix.Common.Windows.HT.TOP && !onResizeBorder)
            {
                result = Dranetia.Phoenix.Common.Windows.HT.CAPTION;
            }
            return result;
        }

        /// <summary>
        /// Answers WM_GETMINMAXINFO so a borderless window maximizes onto the working area.
        /// </summary>
        public static void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            var info = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));
            Rect work = SystemParameters.WorkArea;
            info.MaxPosition.X = (int)work.Left;
            info.MaxPosition.Y = (int)work.Top;
            info.MaxSize.X = (int)work.Width;
            info.MaxSize.Y = (int)work.Height;
            Marshal.StructureToPtr(info, lParam, true);
        }
    }
}
