/*
 * Defines the WCF contract a client uses to ask whether shared display is configured and to start,
 * query or stop it.
 */
using System.ServiceModel;

namespace Communication.Services
{
    [ServiceContract]
    public interface ISharedDisplayService
    {
        [OperationContract]
        bool IsConfiguredForSharedDisplay();
        [OperationContract]
        bool StartSharedDisplayMode();
        [OperationContract]
        bool IsSharedDisplayModeRunning();
        [OperationContract]
        bool StopSharedDisplayMode();
    }
}
