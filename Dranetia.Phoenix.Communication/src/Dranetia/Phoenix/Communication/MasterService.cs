/*
 * Hosts two WCF services over named pipes inside the Windows service: the maintenance service,
 * which WCF builds from its type, and one long-lived shared display service object. Start opens
 * the maintenance host first and then the shared display host. It then starts shared display mode
 * in the background when configured and begins resource monitoring. Stop closes both hosts and
 * disposes the monitor. The static endpoint addresses are shared with the client factories, so
 * both sides agree on the pipe addresses.
 */
using Communication.Services;
using Dranetia.Phoenix.Common.Instrumentation;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.Communication
{
    /// <summary>
    /// OpsCenter Communication service that communicates to clients via WCF
    /// </summary>
    class MasterService
    {
        /// <summary>
        /// Created once per MasterService and reused across Start and Stop cycles, since each new
        /// host is given this same object.
        /// </summary>
        private readonly SharedDisplayService _sharedDisplayService =
            new SharedDisplayService(new NewBackgroundThreadScheduler("SharedDisplayService"));

        public MasterService() { }

        private static readonly Uri _namedPipeEndPoint = new Uri("net.pipe://localhost/dranetia");
        internal static readonly EndpointAddress MaintenanceServiceEndPoint = new EndpointAddress(string.Format("{0}/{1}", _namedPipeEndPoint, MAINTENANCE_SERVICE_PIPE_NAME));

        internal const string MAINTENANCE_SERVICE_PIPE_NAME = "OpsMaintenance";
        private ServiceHost _serviceHost;

        private static readonly Uri _sharedDisplayNamedPipeEndPoint = new Uri("net.pipe://localhost/dranetia/shared");
        internal static readonly EndpointAddress SharedDisplayServiceEndPoint = new EndpointAddress(string.Format("{0}/{1}", _sharedDisplayNamedPipeEndPoint, SHARED_DISPLAY_SERVICE_PIPE_NAME));

        internal const string SHARED_DISPLAY_SERVICE_PIPE_NAME = "SharedDisplay";
        private ServiceHost _sharedDisplayServiceHost;

        private ResourceUsageMonitor _memoryUsageWatcher;

        internal void Start()
        {
            // A repeated Start tears the existing hosts down first, so the hosts are rebuilt
            // rather than opened twice.
            if (_serviceHost != null)
            {
                Log.Warn("Service was asked to start but is already running.");
                Stop();
            }

            Log.Info("Service starting.");

            _serviceHost = new ServiceHost(typeof(MaintenanceService), _namedPipeEndPoint);
            _serviceHost.AddServiceEndpoint(typeof(IMaintenanceService), new NetNamedPipeBinding(), MAINTENANCE_SERVICE_PIPE_NAME);
            _serviceHost.Open();

            // Shared display failures are caught and logged, so the already-open maintenance host
            // keeps serving; a failure opening the maintenance host is not caught and propagates
            // out of Start.
            try
            {
                _sharedDisplayServiceHost = new ServiceHost(_sharedDisplayService, _sharedDisplayNamedPipeEndPoint);
                _sharedDisplayServiceHost.AddServiceEndpoint(typeof(ISharedDisplayService), new NetNamedPipeBinding(), SHARED_DISPLAY_SERVICE_PIPE_NAME);
                _sharedDisplayServiceHost.Open();

                if (_sharedDisplayService.IsConfiguredForSharedDisplay())
                {
                    Log.Debug("Configured for Shared Display.");
                    // Runs on a thread-pool task so Start returns without waiting; its result is
                    // discarded.
                    Task.Run(() => _sharedDisplayService.StartSharedDisplayMode());
                }
                else
                {
                    Log.Debug("Not Configured for Shared Display");
                }
            }
            catch (Exception e)
            {
                Log.Error("Error creating the Shared Display Service", e);
            }

            WatchMemoryUsage();

            Log.Info("Service started.");
        }

        internal void Stop()
        {
            if (_serviceHost != null)
            {
                Log.Info("Service is stopping.");
                _serviceHost.Close();
                _serviceHost = null;

                if (_sharedDisplayServiceHost != null)
                {
                    // Close on a faulted WCF host throws, so a faulted host is aborted instead.
                    if (_sharedDisplayServiceHost.State == CommunicationState.Faulted)
                        _sharedDisplayServiceHost.Abort();
                    else
                        _sharedDisplayServiceHost.Close();
                    _sharedDisplayServiceHost = null;
                }

                _memoryUsageWatcher.Dispose();
                _memoryUsageWatcher = null;
            }


            // Runs even when nothing was started.
            Log.Stop();
        }

        private void WatchMemoryUsage()
        {
            if (_memoryUsageWatcher == null)
            {
                _memoryUsageWatcher = new ResourceUsageMonitor();
                _memoryUsageWatcher.MonitorProcess("tvnserver", "OpsCenter", "Dranetia.Phoenix.Communication","CfgMgr", "Sys", "Dbg", "vx_player", "vx_decoder");
            }
        }
    }
}
