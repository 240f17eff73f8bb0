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
        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int X;
            public int Y;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct MINMAXINFO
        {
            public POINT Reserved;
            public POINT MaxSize;
            public POINT MaxPosition;
            public POINT MinTrackSize;
            public POINT MaxTrackSize;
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
