/*
 * Maps two registry reads, CurrentVersion under Windows NT\CurrentVersion and ProductType under
 * ProductOptions, to a WindowsOsVersion value. GetWindowsVersion first classifies the product type
 * and then tests the version string. For "6.3" it asks the helpers whether the newer major and
 * minor number values exist, to tell the 8.1 or 2012 R2 generation from 10 or 2016. Anything
 * matching no branch, including an Unknown product type, yields NotSupported.
 */
namespace WindowsVersion {
    using System;
    using Microsoft.Win32;
    using Enums;

    /// <summary>
    ///     Reads the registry to detect the Windows version.
    /// </summary>
    public static class Version {
        #region Get Windows Version

        /// <summary>
        /// For example, a client reporting "6.3" with CurrentMajorVersionNumber 10 fails the
        /// Windows81 test because the numbers exist, and returns Windows10. A server reporting
        /// "6.2" matches no server branch and returns NotSupported.
        /// </summary>
        public static WindowsOsVersion GetWindowsVersion() {
            var currentVersion = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", "CurrentVersion", "Key doesn't Exist").ToString();
            var windowsProductType = GetWindowsProductType();

            switch (windowsProductType) {
                case WindowsOsProductType.WinNT:
                    if (currentVersion.Equals("6.1")) {
                        return WindowsOsVersion.Windows7;
                    }
                    if (currentVersion.Equals("6.2")) {
                        return WindowsOsVersion.Windows8;
                    }
                    // "6.3" alone is ambiguous, so only the absence of both number values marks
                    // Windows 8.1 here.
                    if (currentVersion.Equals("6.3") && !DoesCurrentMajorAndMinorVersionNumberExists()) {
                        return WindowsOsVersion.Windows81;
                    }
                    if (currentVersion.Equals("6.3") && GetCurrentMajorVersionNumber() == 10) {
                        return WindowsOsVersion.Windows10;
                    }
                    break;
                case WindowsOsProductType.ServerNT:
                    if (currentVersion.Equals("6.1")) {
                        return WindowsOsVersion.WindowsServer2008R2;
                    }
                    if (currentVersion.Equals("6.3") && !DoesCurrentMajorAndMinorVersionNumberExists()) {
                        return WindowsOsVersion.WindowsServer2012R2;
                    }
                    if (currentVersion.Equals("6.3") && GetCurrentMajorVersionNumber() == 10) {
                        return WindowsOsVersion.WindowsServer2016;
                    }
                    break;
            }

            return WindowsOsVersion.NotSupported;
        }

        private static WindowsOsProductType GetWindowsProductType() {
            var productType = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\ProductOptions", "ProductType", "Key doesn't Exist").ToString();

            // The match is case-sensitive, so only the exact text "ServerNT" or "WinNT" is
            // recognised.
            switch (productType) {
                case "ServerNT":
                    return WindowsOsProductType.ServerNT;
                case "WinNT":
                    return WindowsOsProductType.WinNT;
                default:
                    return WindowsOsProductType.Unknown;
            }
        }

        private static bool DoesCurrentMajorAndMinorVersionNumberExists() {
            var currentMajorVersionNumber = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", "CurrentMajorVersionNumber", "NA").ToString();
            var currentMinorVersionNumber = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", "CurrentMinorVersionNumber", "NA").ToString();

            // True when either value exists, so one present value is enough to rule out the 8.1
            // and 2012 R2 results.
            return !currentMajorVersionNumber.Equals("NA") || !currentMinorVersionNumber.Equals("NA");
        }

        /// <summary>
        /// The stored value is turned into text and parsed back to an int.
        /// </summary>
        private static int GetCurrentMajorVersionNumber() =>
            Convert.ToInt32(Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", "CurrentMajorVersionNumber", "NA").ToString());

        #endregion
    }
}
