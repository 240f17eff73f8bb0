/*
 * Supplies the shared display endpoint address from MasterService so the base factory can open
 * named-pipe proxies to ISharedDisplayService.
 */
using Communication.Services;
using System.ServiceModel;

namespace Dranetia.Phoenix.Communication.Client
{
    public class SharedDisplayServiceClientFactory : ServiceClientFactoryBase<ISharedDisplayService>
    {
        protected override EndpointAddress _namedPipeEndpoint { get { return MasterService.SharedDisplayServiceEndPoint; } }
    }
}
