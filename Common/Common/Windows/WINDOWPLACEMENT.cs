using System.Runtime.InteropServices;

namespace Dranetia.Phoenix.Common.Windows
{
    /// <summary>
    /// The placement of a window, as the Win32 GetWindowPlacement call fills it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class WINDOWPLACEMENT
    {
        public int length = Marshal.SizeOf(typeof(WINDOWPLACEMENT));
        public int flags;
        public ShowWindowOptions showCmd;
        public int minPositionX;
        public int minPositionY;
        public int maxPositionX;
        public int maxPositionY;
        public int normalLeft;
        public int normalTop;
        public int normalRight;
        public int normalBottom;
    }
}
