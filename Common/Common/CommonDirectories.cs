using System;
using System.IO;

namespace Dranetia.Phoenix.Common.Constants
{
    /// <summary>
    /// Folders shared by all users of the workstation.
    /// </summary>
    public static class CommonDirectories
    {
        /// <summary>
        /// Dranetia\OpsCenter under the common application data folder: the configuration files of the workstation.
        /// </summary>
        public static string CommonAppDataFolder { get; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Dranetia", "OpsCenter");

        /// <summary>
        /// The same folder in the Windows.old folder that a Windows upgrade leaves: where the configuration files of
        /// the installation before the upgrade are.
        /// </summary>
        public static string WindowsOldAppDataFolder
        {
            get
            {
                var root = Path.GetPathRoot(CommonAppDataFolder) ?? string.Empty;
                return Path.Combine(root, "Windows.old", CommonAppDataFolder.Substring(root.Length));
            }
        }
    }
}
