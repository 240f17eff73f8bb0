/*
 * Reads host-side authentication data for the plugin: the auth token, the base URI and the list of
 * connected systems. Each method sends an empty Request to the authentication service. It runs the
 * embedded Response through ThrowIfFailed before reading the payload, so a failed reply raises
 * instead of returning data.
 */
using System.Collections.Generic;
using System.Linq;
using Dranetia.Phoenix.PluginHost.Extensions;
using Dranetia.Phoenix.PluginHost.IPC.Services;
using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.PluginHost.Client.HostCommunication
{
    internal class IXMERIAHostSerenity : ClientBase, IOCCHostSerenity
    {
        private readonly IPluginClientIpc _pluginToHostIpc;

        public IXMERIAHostSerenity(IPluginClientIpc pluginToHostIpc, string id) :base(id)
        {
            _pluginToHostIpc = pluginToHostIpc;
        }

        public string GetAuthToken()
        {
            var response = _pluginToHostIpc.AuthenticationService.GetAuthToken(new Request(), Headers);
            // Checked first, so a failed reply raises rather than returning whatever AuthToken
            // holds.
            response.Response.ThrowIfFailed();

            return response.AuthToken;
        }

        public string GetBaseURI()
        {
            var response = _pluginToHostIpc.AuthenticationService.GetBaseUri(new Request(), Headers);
            response.Response.ThrowIfFailed();

            return response.BaseUri;
        }

        public List<Dranetia.Phoenix.PluginHostInterfaces.SystemInfo> GetConnectedSystems()
        {
            var response = _pluginToHostIpc.AuthenticationService.GetConnectedSystems(new Request(), Headers);
            response.Response.ThrowIfFailed();

            // Each IPC system becomes a new SystemInfo, with BaseUri copied into BaseURI; if there
            // are no systems, the result is an empty list.
            return response.Systems.Select(system => new Dranetia.Phoenix.PluginHostInterfaces.SystemInfo
                                                        {
                                                            Id = system.Id, 
                                                            Name = system.Name, 
                                                            AuthToken = system.AuthToken, 
                                                            BaseURI = system.BaseUri
                                                        }).ToList();

        }
    }
}
