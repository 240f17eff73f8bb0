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
        private static extern bool NativeGetWindowRect(IntPtr hWnd, out RECT rect);

        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr", SetLastError = true)]
        public static extern IntPtr SetWindowLongPtr(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

        [DllImport("user32.dll", EntryPoint = "GetWindowLongPtr", SetLastError = true)]
        public static extern IntPtr GetWindowLongPtr(IntPtr hWnd, int nIndex);

        public const int GWL_EXSTYLE = -20;
        public const int WS_EX_TRANSPARENT = 0x00000020;
        public const int WS_EX_LAYERED = 0x00080000;

        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// Whether the window is the one the user works in now.
        /// </summary>
        public static bool IsForegroundWindow(System.Windows.Window window)
        {
            return window != null && new System.Windows.Interop.WindowInteropHelper(window).Handle == GetForegroundWindow();
        }

        /// <summary>
        /// The top-level window at the top of the z-order (under the parent; IntPtr.Zero: the desktop).
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr GetTopWindow(IntPtr hWndParent);

        /// <summary>
        /// The window after (GW_HWNDNEXT, 2) or before (GW_HWNDPREV, 3) this one in the z-order.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindow", SetLastError = true)]
        public static extern IntPtr GetNextWindow(IntPtr hWnd, uint wCmd);

        [DllImport("user32.dll", EntryPoint = "GetCursorPos")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool NativeGetCursorPos(out System.Drawing.Point point);

        /// <summary>
        /// Where the mouse cursor is on the screen, in physical pixels.
        /// </summary>
        public static System.Windows.Point GetCursorPosition()
        {
            NativeGetCursorPos(out System.Drawing.Point point);
            return new System.Windows.Point(point.X, point.Y);
        }

        /// <summary>
        /// The state of a key or mouse button right now: negative while it is held down.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern short GetAsyncKeyState(int virtualKey);

        /// <summary>
        /// The x coordinate packed in the low word of a mouse message's lParam (signed, for
        /// screens left of the primary one).
        /// </summary>
        public static int GetXFromLParam(IntPtr lParam)
        {
            return unchecked((short)(long)lParam);
        }

        /// <summary>
        /// The y coordinate packed in the high word of a mouse message's lParam.
        /// </summary>
        public static int GetYFromLParam(IntPtr lParam)
        {
            return unchecked((short)((long)lParam >> 16));
        }

        /// <summary>
        /// The window's bounds on the screen, in physical pixels.
        /// </summary>
        public static System.Drawing.Rectangle GetWindowRect(IntPtr hWnd)
        {
            NativeGetWindowRect(hWnd, out RECT rect);
            return System.Drawing.Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
        }

        /// <summary>
        /// Makes owner the owner of window, which keeps window above it and minimizes it with it.
        /// </summary>
        public static void SetWindowOwner(IntPtr window, IntPtr owner)
        {
            SetWindowLongPtr(window, GWL_HWNDPARENT, owner);
        }

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", EntryPoint = "PostMessage", SetLastError = true)]
        private static extern bool NativePostMessage(HandleRef hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Asks the window to close (posts WM_CLOSE), as its close button would.
        /// </summary>
        public static bool CloseWindow(HandleRef hWnd)
        {
            const uint WM_CLOSE = 0x0010;
            return NativePostMessage(hWnd, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
        }
    }
}
