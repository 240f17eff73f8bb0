/*
 * Carries general plugin requests to the host over IPC: starting data-source streams, toggling
 * on-screen and thumbnail registrations, and storing credentials. Each call adds the Headers
 * inherited from ClientBase. Registration and credential work goes to two components that the
 * constructor builds around the same IPC client. Stream start and registrations are handed to
 * RunAsync, while credential storage returns only after the host reply has been checked.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.PluginHost.Client.HostCommunication.Components;
using Dranetia.Phoenix.PluginHost.Extensions;
using Dranetia.Phoenix.PluginHost.IPC.Services;
using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.PluginHost.Client.HostCommunication
{
    internal class IXMERIAHost1 : ClientBase, IOCCHost1
    {
        private readonly IPluginClientIpc _ipc;
        private readonly IPluginAdapter _pluginAdapter;
        private readonly CredentialsComponent _credentialsComponent;
        private readonly RegistrationComponent _registrationComponent;

        public IXMERIAHost1(IPluginClientIpc ipc, IPluginAdapter pluginAdapter, string id) : base(id)
        {
            _ipc = ipc;
            _pluginAdapter = pluginAdapter;
            _credentialsComponent = new CredentialsComponent(ipc);
            _registrationComponent = new RegistrationComponent(ipc, pluginAdapter);
        }

        public void InitiateStreams(List<string> cameraList)
        {
            var request = new InitiateDataSourcesRequest { DataSources = new DataSources() };
            // Each camera id becomes one DataSource with an empty Number; an empty list still
            // sends a request, with no sources in it.
            var sources = cameraList.Select(p => new DataSource
                                                            {
                                                                Number = string.Empty,
                                                                UniqueIdentifier = p
                                                            }).ToList();

            request.DataSources.DataSources_.Add(sources);

            // Task.Run returns at once, so an exception from ThrowIfFailed is raised on that
            // background task, not in InitiateStreams.
            Task.Run(() => _ipc.ContainerStateService.InitiateDataSources(request, Headers).ThrowIfFailed()).RunAsync();
        }

        public void RegisterForOnScreenNotifications(bool send)
        {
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
