using System.Runtime.InteropServices;

namespace Dranetia.Phoenix.Common.Windows
{
    /// <summary>
    /// A Win32 rectangle in physical pixels.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public int Width => Right - Left;

        public int Height => Bottom - Top;

        public static implicit operator RECT(System.Drawing.Rectangle rectangle)
        {
            return new RECT { Left = rectangle.Left, Top = rectangle.Top, Right = rectangle.Right, Bottom = rectangle.Bottom };
        }
    }
}
