using System;
using System.Runtime.InteropServices;

namespace Dranetia.Phoenix.Common.Windows
{
    /// <summary>
    /// Win32 calls.
    /// </summary>
    public static class Win32
    {
        [DllImport("kernel32.dll")]
        public static extern void ExitProcess(uint exitCode);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool SystemParametersInfo(SPI uiAction, uint uiParam, ref bool pvParam, SPIF fWinIni);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class NetResource
        {
            public int Scope;
            public int Type = 1; // RESOURCETYPE_DISK
            public int DisplayType;
            public int Usage;
            public string LocalName;
            public string RemoteName;
            public string Comment;
            public string Provider;
        }

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetAddConnection2(NetResource netResource, string password, string userName, int flags);

        /// <summary>
        /// Connects the workstation to the network share of the path with the given account.
        /// </summary>
        public static HRESULT AddNetworkConnection(string path, string userName, string password)
        {
            var share = path;
            var parts = path.TrimStart('\\').Split('\\');
            if (parts.Length >= 2)
            {
                share = @"\\" + parts[0] + @"\" + parts[1];
            }
            return new HRESULT(WNetAddConnection2(new NetResource { RemoteName = share }, password, userName, 0));
        }

        [DllImport("dwmapi.dll", EntryPoint = "DwmIsCompositionEnabled")]
        private static extern int NativeDwmIsCompositionEnabled(out bool enabled);

        [DllImport("dwmapi.dll", EntryPoint = "DwmEnableComposition")]
        private static extern int NativeDwmEnableComposition(uint compositionAction);

        /// <summary>
        /// Whether desktop composition (DWM) is on.
        /// </summary>
        public static bool IsDwmCompositionEnabled => NativeDwmIsCompositionEnabled(out var enabled) == 0 && enabled;

        public static void DwmEnableComposition(bool enable)
        {
            NativeDwmEnableComposition(enable ? 1u : 0u);
        }

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool SystemParametersInfo(SPI uiAction, uint uiParam, bool pvParam, SPIF fWinIni);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool SystemParametersInfo(SPI uiAction, uint uiParam, ref ANIMATIONINFO pvParam, SPIF fWinIni);

        /// <summary>
        /// Sets which error dialogs Windows shows for the process; elsewhere there are none and
        /// 0 is returned.
        /// </summary>
        public static ErrorModes SetErrorMode(ErrorModes mode)
        {
            return Environment.OSVersion.Platform == PlatformID.Win32NT ? NativeSetErrorMode(mode) : 0;
        }

        [DllImport("kernel32.dll", EntryPoint = "SetErrorMode")]
        private static extern ErrorModes NativeSetErrorMode(ErrorModes mode);

        private const int GWL_HWNDPARENT = -8;

        [StructLayout(LayoutKind.Sequential)]
        private struct NativeRect
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool PrintWindow(IntPtr hwnd, IntPtr hdcBlt, uint nFlags);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr GetParent(IntPtr hWnd);

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ShowWindow(IntPtr hWnd, ShowWindowOptions nCmdShow);

        [DllImport("user32.dll", EntryPoint = "GetWindowPlacement", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool NativeGetWindowPlacement(IntPtr hWnd, [In, Out] WINDOWPLACEMENT placement);

        /// <summary>
        /// How the window is shown (normal, minimized, maximized); null when it cannot be read.
        /// </summary>
        public static WINDOWPLACEMENT GetWindowPlacement(IntPtr hWnd)
        {
            var placement = new WINDOWPLACEMENT();
            return NativeGetWindowPlacement(hWnd, placement) ? placement : null;
        }

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, SetWindowPosFlags uFlags);

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessageTimeout(IntPtr hWnd, uint msg, UIntPtr wParam, IntPtr lParam,
            SendMessageTimeoutFlags fuFlags, uint uTimeout, out UIntPtr lpdwResult);

        [DllImport("user32.dll", EntryPoint = "GetWindowRect", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool NativeGetWindowRect(IntPtr hWnd, out NativeRect rect);

        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr", SetLastError = true)]
        private static extern IntPtr SetWindowLongPtr(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

        /// <summary>
        /// The window's bounds on the screen, in physical pixels.
        /// </summary>
        public static System.Drawing.Rectangle GetWindowRect(IntPtr hWnd)
        {
            NativeGetWindowRect(hWnd, out NativeRect rect);
            return System.Drawing.Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
        }

        /// <summary>
        /// Makes owner the owner of window, which keeps window above it and minimizes it with it.
        /// </summary>
        public static void SetWindowOwner(IntPtr window, IntPtr owner)
        {
            SetWindowLongPtr(window, GWL_HWNDPARENT, owner);
        }
    }
}
