namespace Dranetia.Phoenix.Common.Windows
{
    /// <summary>
    /// Keeps the client running on a workstation configured for shared display mode.
    /// </summary>
    public interface IPhoenixProcessManager
    {
        bool IsConfigSharedDisplayMode();

        /// <summary>
        /// Starts the client and starts it again whenever it exits without the user closing it; false when there is no client to start.
        /// </summary>
        bool StartProcess();

        bool IsProcessBeingMonitored();

        /// <summary>
        /// Stops starting the client again (a client still running goes on); false when it wasn't being monitored.
        /// </summary>
        bool StopProcess();
    }
}
