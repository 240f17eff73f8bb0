namespace BravaVia.Enums
{
    /// <summary>
    /// Installer Modes
    /// </summary>
    public enum InstallationMode
    {
        /// <summary>
        /// Uses for NULL checking.
        /// </summary>
        Undefined,
        /// <summary>
        /// Installer mode 
        /// </summary>
        Install,
        /// <summary>
        /// UnInstaller mode
        /// </summary>
        Uninstall,
        /// <summary>
        /// Repair / Update / Maintenance mode
        /// </summary>
        Repair,
        /// <summary>
        /// Cancel
        /// </summary>
        Cancel
    } // InstallationMode
}
