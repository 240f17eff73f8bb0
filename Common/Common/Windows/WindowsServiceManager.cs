using System;
using System.ServiceProcess;
using System.Threading;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Services;

namespace Dranetia.Phoenix.Common.Windows
{
    /// <summary>
    /// The Windows services, through the service control manager.
    /// </summary>
    public class WindowsServiceManager : IServiceManager
    {
        /// <summary>
        /// Waits up to timeToStart, and only when it is positive and the service is not already
        /// running. Any failure gives false, including an unknown service or a wait that times out.
        /// </summary>
        public bool CheckIsRunning(string serviceName, TimeSpan timeToStart)
        {
            try
            {
                using (var controller = new ServiceController(serviceName))
                {
                    if (timeToStart > TimeSpan.Zero && controller.Status != ServiceControllerStatus.Running)
                    {
                        controller.WaitForStatus(ServiceControllerStatus.Running, timeToStart);
                    }
                    return controller.Status == ServiceControllerStatus.Running;
                }
            }
            catch (Exception e)
            {
                Log.WarnException($"Could not check service {serviceName}.", e);
                return false;
            }
        }

        /// <summary>
        /// Returns true only once the service has been stopped, started and reported Running, each
        /// wait capped by timeout. Any failure is logged and gives false.
        /// </summary>
        public bool Restart(string serviceName, TimeSpan timeout, TimeSpan delayBetweenStopAndStart)
        {
            try
            {
                using (var controller = new ServiceController(serviceName))
                {
                    if (controller.Status != ServiceControllerStatus.Stopped)
                    {
                        // A stop already in progress is only waited for, not asked for a second
                        // time.
                        if (controller.Status != ServiceControllerStatus.StopPending)
                        {
                            controller.Stop();
                        }
                        controller.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
                    }

                    // A zero or negative delay skips the pause.
                    if (delayBetweenStopAndStart > TimeSpan.Zero)
                    {
                        Thread.Sleep(delayBetweenStopAndStart);
                    }

                    // The service is stopped at this point, so Start is legal here.
                    controller.Start();
                    controller.WaitForStatus(ServiceControllerStatus.Running, timeout);
                }
                Log.Info($"Restarted service {serviceName}.");
                return true;
            }
            catch (Exception e)
            {
                Log.Error($"Could not restart service {serviceName}.", e);
                return false;
            }
        }
    }
}
