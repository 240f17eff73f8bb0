/*
 * Exposes shared display mode through a single WCF service object that forwards each call to a
 * process manager. The process manager reads the shared display configuration and starts, monitors
 * or stops the related process. Starting depends on the configuration check, and the running query
 * reports whether the process is being monitored.
 */
using System;
using System.Reactive.Concurrency;
using System.ServiceModel;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Serialization;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Windows;

namespace Communication.Services
{
    /// <summary>
    /// Single instance mode is needed because MasterService hosts an already-built object rather
    /// than a type.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class SharedDisplayService : ISharedDisplayService
    {
        private readonly IPhoenixProcessManager _phoenixProcessManager;

        /// <summary>
        /// Builds the default process manager chain around the given scheduler, wrapped in an
        /// ActionScheduler with a ten-second span.
        /// </summary>
        public SharedDisplayService(IScheduler scheduler) : this(new PhoenixProcessManager(new ProcessMonitor(new ActionScheduler(scheduler, TimeSpan.FromSeconds(10))), new WorkstationDataRepository())) { }

        public SharedDisplayService(IPhoenixProcessManager phoenixProcessmanager)
        {
            if (phoenixProcessmanager == null)
            {
                throw new ArgumentNullException();
            }

            _phoenixProcessManager = phoenixProcessmanager;
        }

        public bool IsConfiguredForSharedDisplay()
        {
            return _phoenixProcessManager.IsConfigSharedDisplayMode();
        }

        public bool StartSharedDisplayMode()
        {
            var started = false;
            // When not configured, the process is not started and false is returned.
            if (_phoenixProcessManager.IsConfigSharedDisplayMode())
            {
                started = _phoenixProcessManager.StartProcess();
            }

            Log.Debug((started ? "Starting" : "Not starting") + " shared display service.");
            return started;
        }

        public bool IsSharedDisplayModeRunning()
        {
            bool isRunning = _phoenixProcessManager.IsProcessBeingMonitored();
            Log.Info(String.Format("Service is running: {0}", isRunning));
            return isRunning;
        }

        public bool StopSharedDisplayMode()
        {
            Log.Info("Stop Shared Display Mode");
            return _phoenixProcessManager.StopProcess();
        }
    }
}
