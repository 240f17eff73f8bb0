/*
 * Plugin-side IOCCHostGeneral that sends content launches, notification registrations and
 * credentials to the host. Launch requests are serialized on the caller's thread, then sent from a
 * thread-pool task. Registration and credential calls are delegated to components built once in
 * the constructor over the same IPC connection, with this client's id headers passed on each call.
 */
using Grpc.Core;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.PluginHost.Client.HostCommunication.Components;
using Dranetia.Phoenix.PluginHost.Extensions;
using Dranetia.Phoenix.PluginHost.IPC.Services;
using Dranetia.Phoenix.PluginHostInterfaces;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.PluginHost.Client.HostCommunication
{
    public class IXMERIAHostGeneral : ClientBase, IOCCHostGeneral
    {
        private readonly IPluginClientIpc _ipc;
        private readonly CredentialsComponent _credentialsComponent;
        private readonly RegistrationComponent _registrationComponent;

        public IXMERIAHostGeneral(IPluginClientIpc ipc, IPluginAdapter pluginAdapter, string id) : base(id)
        {
            _ipc = ipc;

            _credentialsComponent = new CredentialsComponent(ipc);
            _registrationComponent = new RegistrationComponent(ipc, pluginAdapter);
        }

        public void LaunchContent(LaunchContent content)
        {
            // A single item is wrapped in a one-element list and goes through the same path as a
            // list.
            LaunchContentList(new List<LaunchContent> { content });
        }

        public void LaunchContentList(List<LaunchContent> contents)
        {
            // The repeated-field initializer enumerates the Select immediately, so every item is
            // serialized here before the task starts.
            var request = new LaunchContentRequest
            {
                Contents = new GrpcLaunchContents
                {
                    Contents =
                    {
                        contents.Select(x => new GrpcLaunchContent
                        {
                            Content = x.Serialize()
                        })
                    }
                }
            };

            // The returned task is discarded: the caller does not wait, and any exception from the
            // send or from ThrowIfFailed stays inside that task.
            Task.Run(() => _ipc.ContainerStateService.LaunchContent(request, Headers).ThrowIfFailed());
        }

        public void RegisterForOnScreenNotifications(bool send)
        {
            // The registration call is handed to RunAsync rather than waited on here.
            _registrationComponent.RegisterForOnScreenNotifications(send, Headers).RunAsync();
        }

        public void RegisterForThumbnailPreference(bool send)
        {
            _registrationComponent.RegisterForThumbnailPreference(send, Headers).RunAsync();
        }

        public void StoreCredentials(string credentials)
        {
            _credentialsComponent.StoreCredentials(credentials, Headers);
        }
    }
}
