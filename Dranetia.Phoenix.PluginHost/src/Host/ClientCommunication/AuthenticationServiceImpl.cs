using System.Threading.Tasks;
using Grpc.Core;
using Dranetia.Phoenix.Interfaces.Log;
using Dranetia.Phoenix.PluginHost.IPC.Services;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Serenity.Interfaces;
using static Dranetia.Phoenix.PluginHost.IPC.Services.AuthenticationService;

namespace Dranetia.Phoenix.PluginHost.Host.ClientCommunication
{
    /// <summary>
    /// Answers a plugin's questions about the system the user is logged on to and the systems the client
    /// is connected to, and stores the credentials a plugin hands over.
    /// </summary>
    public class AuthenticationServiceImpl : HostServiceBase, IAuthenticationService
    {
        private readonly ISecurityManager _securityManager;

        public AuthenticationServiceImpl(IPluginPairContainer pairContainer, ISecurityManager securityManager, ILogger logger) : base(pairContainer, logger)
        {
            _securityManager = securityManager;
        }

        public Task<GetAuthTokenResponse> GetAuthToken(Request request, ServerCallContext context)
        {
            return CompositeResponse<GetAuthTokenResponse>(response =>
            {
                // A null token is sent as an empty string, because protobuf string fields do not
                // accept null.
                response.AuthToken = _securityManager.SerSystem.SerAuthToken ?? string.Empty;
            });
        }

        public Task<GetBaseUriResponse> GetBaseUri(Request request, ServerCallContext context)
        {
            return CompositeResponse<GetBaseUriResponse>(response =>
            {
                response.BaseUri = GetBaseUri(_securityManager.SerSystem);
            });
        }

        public Task<Response> SetCredentials(SetCredentialsRequest request, ServerCallContext context)
        {
            Logger.Debug("Plugin stores its credentials.");
            // The credentials go to the assistant that GetAssistant resolves from this call's
            // context, not to a shared store.
            return SimpleResponse(() => GetAssistant(context).SetLoginCredentials(request.Credentials.Blob));
        }

        public Task<ConnectedSystemsResponse> GetConnectedSystems(Request request, ServerCallContext context)
        {
            return CompositeResponse<ConnectedSystemsResponse>(response =>
            {
                // Builds one entry per connected system, or an empty list when there are none.
                // Null fields become empty strings, as in GetAuthToken.
                foreach (ISerSystem system in _securityManager.Repository.ConnectionStore.GetConnectedSystems())
                {
                    response.Systems.Add(new SystemInfo
                    {
                        Id = system.ID ?? string.Empty,
                        Name = system.Name ?? string.Empty,
                        AuthToken = system.SerAuthToken ?? string.Empty,
                        BaseUri = GetBaseUri(system)
                    });
                }
            });
        }

        private static string GetBaseUri(ISerSystem system)
        {
            return $"{(system.SerBaseSSL ? "https" : "http")}://{system.SerBaseURI}:{system.SerBasePort}";
        }
    }
}
