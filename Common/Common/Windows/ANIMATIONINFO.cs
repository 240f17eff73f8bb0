using System.Runtime.InteropServices;

namespace Dranetia.Phoenix.Common.Windows
{
    /// <summary>
    /// The ANIMATIONINFO structure of SystemParametersInfo: whether windows animate when minimized and
    /// restored.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ANIMATIONINFO
    {
        public uint cbSize;
        public int iMinAnimate;

        public ANIMATIONINFO(bool doAnimate)
        {
            cbSize = (uint)Marshal.SizeOf(typeof(ANIMATIONINFO));
            iMinAnimate = doAnimate ? 1 : 0;
        }

        public bool DoAnimate => iMinAnimate != 0;
    }
}
