namespace Dranetia.Phoenix.UI.Util.Shutdown
{
    /// <summary>
    /// Tracks where the shutdown sequence stands. The members are declared in the order the
    /// sequence moves through.
    /// </summary>
    public enum PhxShutdownStatus
    {
        /// <summary>
        /// No shutdown is being performed.
        /// </summary>
        None,

        /// <summary>
        /// Shutdown is in progress.
        /// </summary>
        ShuttingDown,

        /// <summary>
        /// Shutdown is in completed; the player is exited at this point.
        /// </summary>
        Shutdown
    }
}
