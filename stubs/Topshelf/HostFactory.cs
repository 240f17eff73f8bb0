// Stand-in for Topshelf's HostFactory: configures the service and runs it in the console.
using System;

namespace Topshelf
{
    public static class HostFactory
    {
        /// <summary>
        /// Starts the configured service and blocks until Ctrl+C or the end of the input, then stops it.
        /// </summary>
        public static void Run(Action<HostConfigurator> configureCallback)
        {
            var hostConfigurator = new HostConfigurator();
            configureCallback(hostConfigurator);
            hostConfigurator.Run();
        }
    }
}
