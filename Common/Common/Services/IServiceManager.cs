using System;

namespace Dranetia.Phoenix.Common.Services
{
    /// <summary>
    /// Checks and restarts the services of the operating system.
    /// </summary>
    public interface IServiceManager
    {
        /// <summary>
        /// Whether the service runs, waiting up to timeToStart for it to start (not at all for a time of zero or less).
        /// </summary>
        bool CheckIsRunning(string serviceName, TimeSpan timeToStart);

        /// <summary>
        /// Stops and starts the service, waiting up to timeout for each, with the given pause between; false when that failed.
        /// </summary>
        bool Restart(string serviceName, TimeSpan timeout, TimeSpan delayBetweenStopAndStart);
    }
}
