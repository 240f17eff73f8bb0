/*
 * Implements the maintenance contract by handing each call to one of three collaborators: a
 * Windows service manager for the VNC service, a VNC configuration manager for password, port and
 * mirror-driver settings, and a compatibility settings manager. Most methods return the
 * collaborator's result unchanged. Only the password methods do more, by generating a password or
 * logging what came back. WCF builds instances through the parameterless constructor, while the
 * second constructor lets callers supply their own collaborators.
 */
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Serialization;
using Dranetia.Phoenix.Common.Services;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.Common.Windows.Registry;
using System;
using System.Collections.Generic;
using Dranetia.Phoenix.Common;
using System.Web.Security;
using Dranetia.Phoenix.Interfaces.Log;

namespace Communication.Services
{
    public class MaintenanceService : IMaintenanceService
    {
        /// <summary>
        /// Name passed to the service manager for every VNC check and restart.
        /// </summary>
        private const string TIGHTVNC_SERVICE_NAME = "TightVNC Server";
        private const string NTP_SERVICE_NAME = "NTP";

        private readonly IServiceManager _serviceManager;
        private readonly IVncConfigurationManager _vncConfigurationManager;
        private readonly CompatibilityRegistrySettingsManager _compatibilityRegistrySettingsManager;

        /// <summary>
        /// Wires concrete collaborators; the VNC configuration manager gets its own
        /// WindowsServiceManager, separate from _serviceManager.
        /// </summary>
        public MaintenanceService() : this(new WindowsServiceManager(), new VncConfigurationManager(new RegistryUtils(), new WindowsServiceManager()), new CompatibilityRegistrySettingsManager(new RegistryUtils(), new Logger())) { }

        public MaintenanceService(IServiceManager serviceManager, IVncConfigurationManager vncConfigurationManager, CompatibilityRegistrySettingsManager compatibilityRegistrySettingsManager)
        {
            _serviceManager = serviceManager;
            _vncConfigurationManager = vncConfigurationManager;
            _compatibilityRegistrySettingsManager = compatibilityRegistrySettingsManager;
        }

        public bool CheckIsVncServiceRunning()
        {
            return CheckIsServiceRunning(TIGHTVNC_SERVICE_NAME);
        }

        public bool RestartVncService()
        {
            return RestartService(TIGHTVNC_SERVICE_NAME);
        }

        public bool IsVncPasswordSet()
        {
            return _vncConfigurationManager.IsViewerPasswordSet();
        }
        public byte[] CreateNewVncPassword()
        {
            // Membership.GeneratePassword(8, 4) yields an 8-character random string with at least
            // 4 non-alphanumeric characters; only the byte array returned by SetClientPassword
            // leaves this method, not the generated text.
            var password = Membership.GeneratePassword(8, 4);
            var dpapiPassword = _vncConfigurationManager.SetClientPassword(password);
            Log.Debug("Created new VNC viewer password.");
            return dpapiPassword;
        }
        public byte[] GetVncPassword()
        {
            var dpapiPassword = _vncConfigurationManager.GetClientPassword();
            // Null and zero-length results are only logged as a warning and are still returned, so
            // callers must handle both.
            if (dpapiPassword == null || dpapiPassword.Length == 0)
            {
                Log.Warn("Empty password retrieved.");
            }
            else
            {
                Log.DebugFormat("Retrieved encrypted password of {0} bytes.", dpapiPassword.Length);
            }
            return dpapiPassword;
        }

        public bool ReconcileVncExtraPortsConfiguration(string expectedExtraPortConfiguration)
        {
            return _vncConfigurationManager.ReconcileExtraPortsConfiguration(expectedExtraPortConfiguration);
        }

        public bool UseMirrorDriver
        {
            get { return _vncConfigurationManager.UseMirrorDriver; }
            set { _vncConfigurationManager.UseMirrorDriver = value; }
        }

        private bool CheckIsServiceRunning(string serviceName)
        {
            // Passes TimeSpan.MinValue as the start wait rather than a real duration.
            return CheckIsServiceRunning(serviceName, TimeSpan.MinValue);
        }

        private bool CheckIsServiceRunning(string serviceName, TimeSpan timeToStart)
        {
            return _serviceManager.CheckIsRunning(serviceName, timeToStart);
        }

        private bool RestartService(string serviceName)
        {
            return RestartService(serviceName, TimeSpan.MinValue);
        }

        private bool RestartService(string serviceName, TimeSpan delayBetweenStopAndStart)
        {
            // Every restart passes a fixed one-minute span as the second argument; the public
            // restart path supplies TimeSpan.MinValue as the delay between stop and start.
            return _serviceManager.Restart(serviceName, TimeSpan.FromMinutes(1), delayBetweenStopAndStart);
        }

        public IDictionary<string, string> GetCompatibilitySettings()
        {
            return _compatibilityRegistrySettingsManager.GetCompatibilitySettings();
        }

        public bool SetCompatibilitySetting(string path, string setting)
        {
            return _compatibilityRegistrySettingsManager.SetCompatibilitySetting(path, setting);
        }

        public bool DeleteCompatibilitySetting(string path)
        {
            return _compatibilityRegistrySettingsManager.DeleteCompatibilitySetting(path);
        }
    }
}
