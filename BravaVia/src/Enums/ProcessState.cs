namespace BravaVia.Enums

{
    /// <summary>
    /// ProcessState Enum
    /// </summary>
    public enum ProcessState
    {
        /// <summary>
        /// Application is not running.
        /// </summary>
        AppNotRunning = 1,
        /// <summary>
        /// Application is running.
        /// </summary>
        AppRunning = 2,
        /// <summary>
        /// Application is running. and we do not ignore 
        /// </summary>
        AbortInstaller = 3,
        /// <summary>
        /// User Wants to IGNORE the Process and continue installation.
        /// </summary>
        IgnoreApp = 4

    }
}
