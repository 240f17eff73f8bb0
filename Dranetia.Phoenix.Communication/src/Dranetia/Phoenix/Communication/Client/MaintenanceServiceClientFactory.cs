/*
 * Supplies the maintenance endpoint address from MasterService so the base factory can open
 * named-pipe proxies to IMaintenanceService.
 */
using System.ServiceModel;
using Communication.Services;

namespace Dranetia.Phoenix.Communication.Client
{
    public class MaintenanceServiceClientFactory : ServiceClientFactoryBase<IMaintenanceService>
    {
        protected override EndpointAddress _namedPipeEndpoint { get { return MasterService.MaintenanceServiceEndPoint; } }
    }
}
