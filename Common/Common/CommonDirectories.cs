using System;
using System.IO;

namespace Dranetia.Phoenix.Common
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
    }
}
