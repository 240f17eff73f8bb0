namespace BravaVia.Utilities
{
    /// <summary>
    /// Process names carry no .exe extension, as Process.GetProcessesByName expects. The player
    /// name includes spaces and must match exactly. The two registry paths differ only in case, and
    /// registry key names are case-insensitive, so both address the same key.
    /// </summary>
    public class UtilConstants
    {

        #region Install Paths

        /// <summary>
        /// Default path for OpsCenter installation
        /// </summary>
        public const string INTSTALLATION_DEFAULT_DIRECTORY = "C:\\Program Files\\Dranetia\\VideoXpert\\VxOpsCenter";

        #endregion Install Paths

        #region Registry Constants

        /// <summary>
        /// OpsCenter registry path
        /// </summary>
        public const string OPSCENTER_REGISTRY_PATH = @"SOFTWARE\Dranetia\OpsCenter";

        /// <summary>
        /// OpsCenter registry path
        /// </summary>
        public const string OPSCENTERVERSION_REGISTRY_PATH = @"Software\Dranetia\OpsCenter";

        #endregion Registry Constants

        #region Process Name

        /// <summary>
        /// Name of the VxOpsCenter process
        /// </summary>
        public const string OPSCENTER_PROCESS_NAME = "OpsCenter";

        /// <summary>
        /// Name of the VxPlayer process
        /// </summary>
        public const string VXPLAYER_PROCESS_NAME = "VideoXpert VxPlayer";

        #endregion Process Name

        #region Common Data Dir File path

        /// <summary>
        /// To get IXMERIA common folder
        /// </summary>
        public const string IXMERIA_COMMON_APP_FOLDER = @"Dranetia\OpsCenter\ntpsettings.ini";

        /// <summary>
        /// Key value for getting common data dir path
        /// </summary>
        public const string IXMERIA_COMMON_DATA_DIR_PATH = "CommonDataDir";
        #endregion Common Data Dir File path

        #region Resource Consts
        /// <summary>
        /// The current version of application.
        /// </summary>
        public const string CURRENT_VERSION = "CurrentVersion";

        #endregion Resource Consts

        public const string INSTALL_FOLDER = "InstallFolder";

    }
}
