/*
 * Defines the named-pipe WCF contract for maintenance calls: checking and restarting the VNC
 * service, managing its viewer password and extra-port settings, and reading or changing
 * compatibility settings by path.
 */
using Dranetia.Phoenix.Common.Windows.Registry;
using System.Collections.Generic;
using System.ServiceModel;

namespace Communication.Services
{
    [ServiceContract]
    public interface IMaintenanceService
    {
        [OperationContract]
        bool CheckIsVncServiceRunning();

        [OperationContract]
        bool RestartVncService();

        [OperationContract]
        bool IsVncPasswordSet();

        [OperationContract]
        byte[] CreateNewVncPassword();

        [OperationContract]
        byte[] GetVncPassword();

        [OperationContract]
        bool ReconcileVncExtraPortsConfiguration(string expectedExtraPortConfiguration);

        [OperationContract]
        IDictionary<string, string> GetCompatibilitySettings();

        [OperationContract]
        bool SetCompatibilitySetting(string path, string setting);

        [OperationContract]
        bool DeleteCompatibilitySetting(string path);

        /// <summary>
        /// The attribute sits on each accessor, so WCF exposes reading and writing the flag as two
        /// separate operations.
        /// </summary>
        bool UseMirrorDriver
        {
            [OperationContract]
            get;
            [OperationContract]
            set;
        }
    }
}
