/*
 * Runs the process as a Windows service through Topshelf. It registers the service under a fixed
 * name to run as LocalSystem and routes service start and stop to one shared MasterService
 * instance.
 */
using Dranetia.Phoenix.Common.Instrumentation;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Windows;
using Topshelf;

namespace Dranetia.Phoenix.Communication
{
    public class Program
    {
        private const string SERVICE_NAME = "OpsCom";
        private const string SERVICE_DESCRIPTION = "Dranetia VxOpsCenter Communications.";
        private const string SERVICE_DISPLAY_NAME = "VxOpsCenter Communications";
        /// <summary>
        /// Zero minutes means each recovery restart is attempted without delay.
        /// </summary>
        private const int MINUTES_BETWEEN_RESTART_ATTEMPTS = 0;
 
        private static readonly MasterService _masterService = new MasterService();

        public static void Main(string[] args)
        {
            SetupAndRunWindowsService();
        }

        private static void SetupAndRunWindowsService()
        {
            HostFactory.Run(hostConfigurator =>
            {
                hostConfigurator.Service<MasterService>(Configure);
                hostConfigurator.RunAsLocalSystem();
                hostConfigurator.SetServiceName(SERVICE_NAME);
                hostConfigurator.SetDescription(SERVICE_DESCRIPTION);
                hostConfigurator.SetDisplayName(SERVICE_DISPLAY_NAME);
                hostConfigurator.EnableServiceRecovery(t =>
                {
                    // The three restart actions cover the first, second and subsequent failures
                    // that Windows service recovery distinguishes.
                    t.RestartService(MINUTES_BETWEEN_RESTART_ATTEMPTS);
                    t.RestartService(MINUTES_BETWEEN_RESTART_ATTEMPTS);
                    t.RestartService(MINUTES_BETWEEN_RESTART_ATTEMPTS);
                });
            });
        }

        private static void Configure(Topshelf.ServiceConfigurators.ServiceConfigurator<MasterService> serviceConfigurator)
        {
            // Returns the static instance, so every start and stop Topshelf issues in this process
            // acts on the same MasterService and its shared display service object.
            serviceConfigurator.ConstructUsing(() => _masterService);
            serviceConfigurator.WhenStarted((MasterService service) =>
            {
                service.Start();
            });

            serviceConfigurator.WhenStopped((MasterService service) =>
            {
                service.Stop();
            });
        }
    }
}
