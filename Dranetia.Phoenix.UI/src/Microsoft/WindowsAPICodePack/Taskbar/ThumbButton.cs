/*
 * Declares the interop layout of a Windows thumbnail toolbar button, with a mask enum marking
 * which fields are set and flags for the button's state.
 */
using System;
using System.Runtime.InteropServices;
namespace Microsoft.WindowsAPICodePack.Taskbar
{

    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
    internal struct ThumbButton
    {
        internal const int Clicked = 0x1800;

        [MarshalAs(UnmanagedType.U4)]
        internal ThumbButtonMask Mask;

        internal uint Id;
        internal uint Bitmap;
        internal IntPtr Icon;

        /// <summary>
        /// ByValTStr with SizeConst 260 marshals the tip into a fixed inline character buffer, so
        /// longer text is truncated.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=260)]
        internal string Tip;

        [MarshalAs(UnmanagedType.U4)]
        internal ThumbButtonOptions Flags;
    }

    internal enum ThumbButtonMask
    {
        Bitmap = 0x0001,
        Icon = 0x0002,
        Tooltip = 0x0004,
        THB_FLAGS = 0x0008,
    }
    
    [Flags]
    internal enum ThumbButtonOptions
    {
        /// <summary>
        /// This value is zero, so HasFlag(Enabled) is true for every value; test for the absence of
        /// Disabled instead.
        /// </summary>
        Enabled = 0x00000000, // no flags
        Disabled = 0x00000001,  // THBF_DISABLED
        DismissOnClick = 0x00000002,  // THBF_DISMISSONCLICK
        NoBackground = 0x00000004,  // THBF_NOBACKGROUND
        Hidden = 0x00000008,  // THBF_HIDDEN
        NonInteractive = 0x00000010,  // THBF_NONINTERACTIVE
    }
}
