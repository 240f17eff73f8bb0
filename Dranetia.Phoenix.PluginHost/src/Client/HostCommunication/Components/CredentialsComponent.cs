/*
 * Wraps a credentials string in a SetCredentialsRequest and sends it through the IPC client's
 * authentication service, using headers the caller supplies.
 */
using Grpc.Core;
using Dranetia.Phoenix.PluginHost.Extensions;
using Dranetia.Phoenix.PluginHost.IPC.Services;

namespace Dranetia.Phoenix.PluginHost.Client.HostCommunication.Components
{
    public class CredentialsComponent
    {
        private readonly IPluginClientIpc _ipc;

        public CredentialsComponent(IPluginClientIpc ipc)
        {
            _ipc = ipc;
        }

        public void StoreCredentials(string credentials, Metadata headers)
        {
            var request = new SetCredentialsRequest()
            {
                Credentials = new Credentials()
                {
                    Blob = credentials
                }
            };

            // The reply goes through ThrowIfFailed, so the caller sees a failed store as an
            // exception.
            _ipc.AuthenticationService.SetCredentials(request, headers).ThrowIfFailed();
        }
    }
}
