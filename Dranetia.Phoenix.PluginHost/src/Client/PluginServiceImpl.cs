/*
 * Serves the host's calls into this plugin process over gRPC. The constructor claims a free local
 * TCP port and starts the server at once, so the port is ready when PluginClient announces itself.
 * Every call except PushPluginDetections runs its work in a delegate passed to SimpleResponse or
 * CompositeResponse. All calls but LoadPlugin, RunApplication and PushPluginDetections first check
 * that a plugin is loaded. The work itself goes to ClientSidePluginModel and its PluginAdapter.
 */
using System.Collections.Generic;
using System;
using System.Threading.Tasks;
using Dranetia.Phoenix.PluginHost.Extensions;
using Dranetia.Phoenix.PluginHost.Host.ClientCommunication;
using Dranetia.Phoenix.PluginHost.IPC.Services;
using static Dranetia.Phoenix.PluginHost.IPC.Services.PluginService;
using Dranetia.Phoenix.PluginHostInterfaces;
using Dranetia.Phoenix.Common.Networking;
using Grpc.Core;
using Google.Protobuf;
using Dranetia.Phoenix.Interfaces.Log;

namespace Dranetia.Phoenix.PluginHost.Client
{
    public class PluginServiceImpl : ServiceBase, IPluginService
    {
        private readonly Task<IList<PluginStartUpInfo>> _discoveredPlugins;
        private readonly ClientSidePluginModel _pluginModel;
        private readonly Server _server;

        public int HostToClientServerPort { get; }

        public PluginServiceImpl(Task<IList<PluginStartUpInfo>> discoveredPlugins, ClientSidePluginModel pluginModel, Dranetia.Phoenix.Interfaces.Log.ILogger logger) : base(logger)
        {
            _discoveredPlugins = discoveredPlugins;
            _pluginModel = pluginModel;
            // PortFinder supplies the number before the server binds it. The server listens on
            // loopback only, without transport security.
            HostToClientServerPort = PortFinder.GetFreeTcpPort();
            _server = new Server
            {
                Services = {BindService(this)},
                Ports = {new ServerPort("127.0.0.1", HostToClientServerPort, ServerCredentials.Insecure)}
            };
            _server.Start();
        }

        /// <summary>
        /// Waits for discovery to complete, then streams each startup info in order. The
        /// cancellation check runs before each write, so it stops the stream between items but does
        /// not interrupt a write already under way.
        /// </summary>
        public async Task PushPluginDetections(Request request, IServerStreamWriter<PluginStartUpInfo> responseStream, ServerCallContext context)
        {
            foreach (var psi in await _discoveredPlugins)
            {
                if (context.CancellationToken.IsCancellationRequested)
                {
                    break;
                }

                await responseStream.WriteAsync(psi);
            }
        }

        public async Task<Response> LoadPlugin(LoadPluginRequest request, ServerCallContext context)
        {
            return await SimpleResponse(() =>
            {
                // Only one plugin per process: a second load throws while the first is still set.
                if (_pluginModel.PluginAdapter.Plugin != null)
                {
                    throw new InvalidOperationException("Plugin already loaded. Cannot load more than one per process!");
                }

                var startupInfo = request.PluginStartUpInfo.ToStartupInfo();
                // The two constructor strings are passed empty; credentials and saved state come
                // from the request.
                var initParams = new PluginInitParams("", "")
                {
                    loginCredentials = request.Credentials,
                    savedState = request.State
                };

                _pluginModel.Load(startupInfo, initParams, request.Window.Handle, request.VideoWindow.Handle, request.OwnerWindow.Handle);
            });
        }

        public async Task<Response> Login(LoginRequest request, ServerCallContext context)
        {
            return await SimpleResponse(() =>
            {
                EnsurePluginIsLoaded();
                _pluginModel.PluginAdapter.General?.Login(request.Credentials);
            });
        }

        public async Task<Response> Logout(Request request, ServerCallContext context)
        {
            return await SimpleResponse(() =>
            {
                EnsurePluginIsLoaded();
                _pluginModel.PluginAdapter.General?.Logout();
            });
        }

        public async Task<GetPluginStateResponse> GetPluginState(Request request, ServerCallContext context)
        {
            return await CompositeResponse<GetPluginStateResponse>(response =>
            {
                EnsurePluginIsLoaded();
                // Protobuf string fields do not accept null, so a missing adapter interface or a
                // null state becomes an empty string.
                response.PluginState = new PluginState { State = _pluginModel.PluginAdapter.General?.GetPluginState() ?? string.Empty };
            });
        }

        public async Task<Response> SetPluginState(SetPluginStateRequest request, ServerCallContext context)
        {
            return await SimpleResponse(() =>
            {
                EnsurePluginIsLoaded();
                _pluginModel.PluginAdapter.General?.SetPluginState(request.PluginState.State);
            });
        }

        public async Task<Response> SetDataSource(SetDataSourceRequest request, ServerCallContext context)
        {
            return await SimpleResponse(() =>
            {
                EnsurePluginIsLoaded();
                // Reserved is optional; when it is absent the call returns without doing anything.
                _pluginModel.PluginAdapter.Reserved?.ReservedSetDataSource(request.DataSource.UniqueIdentifier, request.DataSource.Number);
            });
        }

        public async Task<Response> Shutdown(Request request, ServerCallContext context)
        {
            return await SimpleResponse(() =>
            {
                EnsurePluginIsLoaded();
                _pluginModel.PluginAdapter.Plugin?.Shutdown();
            });
        }

        public async Task<Response> SwitchWindow(SwitchWindowRequest request, ServerCallContext context)
        {
            return await SimpleResponse(() =>
            {
                EnsurePluginIsLoaded();
                _pluginModel.SwitchWindow(request.Window.Handle, request.VideoWindow.Handle);
            });
        }

        public async Task<GetScreenshotResponse> GetScreenshot(Request request, ServerCallContext context)
        {
            return await CompositeResponse<GetScreenshotResponse>(response =>
            {
                EnsurePluginIsLoaded();
                var bits = _pluginModel.GetScreenshot();
                // CopyFrom copies the bytes into an immutable ByteString, so later changes to the
                // source array do not affect the response.
                response.ImageBits = ByteString.CopyFrom(bits);
            });
        }

        /// <summary>
        /// The exception is raised inside the response delegate of each call that uses this guard.
        /// </summary>
        private void EnsurePluginIsLoaded()
        {
            if (_pluginModel.PluginAdapter.Plugin == null)
            {
                throw new InvalidOperationException("Plugin must be loaded first!");
            }
        }

        /// <summary>
        /// Runs without the loaded-plugin check, so it can be called before LoadPlugin.
        /// </summary>
        public async Task<Response> RunApplication(Request request, ServerCallContext context)
        {
            return await SimpleResponse(() =>
            {
                _pluginModel.RunApplication();
            });
        }
    }
}
