using System;

namespace Dranetia.Phoenix.Common.Windows
{
    /// <summary>
    /// Which Windows version the workstation runs, from the OS version (Windows 8 is NT 6.2).
    /// </summary>
    public class WindowsVersion : IWindowsVersion
    {
        public static bool IsOSWindows8OrNewer => Environment.OSVersion.Platform == PlatformID.Win32NT
            && Environment.OSVersion.Version >= new Version(6, 2);

        public bool IsOSWindows8Plus => IsOSWindows8OrNewer;
    }
}
