using System;
using System.Linq;
using Microsoft.Win32;

namespace Dranetia.Phoenix.Common.Windows
{
    /// <summary>
    /// Looks for the program's display name among the uninstall entries of Windows (64- and 32-bit views).
    /// </summary>
    public class SoftwareInstalledHelper : ISoftwareInstalledHelper
    {
        private const string UNINSTALL_KEY = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

        public bool IsInstalled(string displayName)
        {
            return IsInstalled(displayName, RegistryView.Registry64) || IsInstalled(displayName, RegistryView.Registry32);
        }

        private static bool IsInstalled(string displayName, RegistryView view)
        {
            try
            {
                using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                using (var uninstallKey = baseKey.OpenSubKey(UNINSTALL_KEY))
                {
                    if (uninstallKey == null)
                    {
                        return false;
                    }
                    return uninstallKey.GetSubKeyNames().Any(name =>
                    {
                        using (var key = uninstallKey.OpenSubKey(name))
                        {
                            return string.Equals(key?.GetValue("DisplayName") as string, displayName, StringComparison.OrdinalIgnoreCase);
                        }
                    });
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
