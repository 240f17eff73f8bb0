namespace BravaVia.Enums
{
    /// <summary>
    /// Burn installation states.
    /// </summary>
    public enum BurnInstallationState
    {
        /// <summary>
        /// Value if Installed state is INSTALLSTATE_UNKNOWN.
        /// </summary>
        Initializing,
        /// <summary>
        /// The state of the feature or component is currently Local.
        /// </summary>
        Present,
        /// <summary>
        /// The state of the feature or component is currently Absent.
        /// </summary>
        NotPresent,
        /// <summary>
        /// The installed version is newer than the expected version.
        /// (for example, install for v2 on a v3 machine during a downgrade)
        /// </summary>
        Newer,
        /// <summary>
        /// Pre-install.  In the middle of a change-state
        /// (for example, INSTALLSTATE_ADVERTISED -> INSTALLSTATE_LOCAL).
        /// Includes change-state/remove before the associated file changes.
        /// </summary>
        Applying,
        /// <summary>
        /// Post-install.  Change state/remove is complete.
        /// </summary>
        Applied,
        /// <summary>
        /// A state indicating that an install, uninstall or repair operation of the bundle failed partway through.
        /// </summary>
        Failed
    } // BurnInstallationState
}
