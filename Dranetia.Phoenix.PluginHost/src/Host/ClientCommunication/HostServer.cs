/*
 * Hosts a gRPC server on the loopback address that plugin processes call back into, and keeps a
 * registry of running plugins keyed by instance ID. The four service implementations receive this
 * object as their IPluginPairContainer, so incoming calls look up their plugin pair in the same
 * concurrent dictionary that Add and Remove maintain. WaitForPluginToStart lets the host wait
 * until the lifecycle service reports that a given plugin has started, and returns that plugin's
 * port.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Grpc.Core;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Networking;
using Dranetia.Phoenix.Interfaces.Log;
using Dranetia.Phoenix.PluginHost.IPC.Services;
using static Dranetia.Phoenix.PluginHost.IPC.Services.AuthenticationService;
using static Dranetia.Phoenix.PluginHost.IPC.Services.ContainerStateService;
using static Dranetia.Phoenix.PluginHost.IPC.Services.LifeCycleService;
using static Dranetia.Phoenix.PluginHost.IPC.Services.NotificationService;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.PluginHost.Host.ClientCommunication
{
    public class HostServer : IDisposable, IPluginPairContainer
    {
        private readonly LifeCycleServiceImpl _lifeCycleService;
        private readonly AuthenticationServiceImpl _authenticationService;
        private readonly ContainerStateServiceImpl _containerStateService;
        private readonly NotificationServiceImpl _notificationService;
        private readonly Server _server;
        private readonly ConcurrentDictionary<string, PluginPair> _plugins;
        private readonly ILogger _logger;
        /// <summary>
        /// Picks the port with PortFinder.GetFreeTcpPort and otherwise works like the constructor
        /// that takes a port.
        /// </summary>
        public HostServer(ISecurityManager securityManager, IScheduler scheduler, ILogger logger) : 
            this(PortFinder.GetFreeTcpPort(),securityManager,scheduler,logger)
        {
            
        }

        public HostServer(int port, ISecurityManager securityManager, IScheduler scheduler, ILogger logger)
        {
            // The services receive this object before _plugins is assigned. This is safe only
            // because the server is started last, so no call can reach Get while the dictionary is
            // still null.
            _lifeCycleService = new LifeCycleServiceImpl(this, logger);
            _authenticationService = new AuthenticationServiceImpl(this, securityManager, logger);
            _containerStateService = new ContainerStateServiceImpl(this, logger);
            _notificationService = new NotificationServiceImpl(this, scheduler, logger);
            _plugins = new ConcurrentDictionary<string, PluginPair>();
            _logger = logger;
            Port = port;
            _server = new Server
            {
                Services =
                {
                    LifeCycleService.BindService(_lifeCycleService),
                    AuthenticationService.BindService(_authenticationService),
                    ContainerStateService.BindService(_containerStateService),
                    NotificationService.BindService(_notificationService)
                },
                Ports =
                {
                    new ServerPort("127.0.0.1", Port, ServerCredentials.Insecure)
                }
            };
            // Because the server starts in the constructor, it is listening as soon as the object
            // exists. Dispose is the only place that stops it.
            _server.Start();
        }

        public int Port { get; }

        public void Add(PluginModel plugin, IPluginRequestAssistant assistant)
        {
            var pair = new PluginPair(plugin, assistant);
            Add(pair, plugin.InstanceID);
        }
        public void Add(PluginPair pair, string id)
        {
            // An existing entry with the same ID is replaced, so adding the same instance again
            // keeps only the newest pair.
            _plugins.AddOrUpdate(id, pair, (k,v)=>pair);
        }

        public bool Remove(out PluginPair pair, string id)
        {
            // Returns false and sets pair to null when no plugin has that ID.
            return _plugins.TryRemove(id, out pair);
        }

        public bool Remove(string id)
        {
            return _plugins.TryRemove(id, out PluginPair _);
        }

        public bool Remove(PluginModel model)
        {
            return _plugins.TryRemove(model.InstanceID, out PluginPair _);
        }

        public async Task<int> WaitForPluginToStart(string id)
        {
            _logger.Debug($"Waiting for {id} to start.");
            // Filters the lifecycle service's start-up messages by ID and awaits the first match.
            // Messages for other plugins are ignored, and the task stays pending until a matching
            // message arrives.
            PluginStartUp startUp = await _lifeCycleService.Where(p => p.ID.Equals(id)).FirstAsync();

            return startUp.Port;
        }

        public void Dispose()
        {
            //No need to wait for the plugins to be shutdown before we shutdown comms
#pragma warning disable 4014
            _server.KillAsync().RunAsync();
#pragma warning restore 4014
        }

        PluginPair IPluginPairContainer.Get(string id)
        {
            if (_plugins.TryGetValue(id, out PluginPair pair))
            {
                return pair;
            }
            // An unknown ID throws instead of returning null, so service helpers never receive a
            // missing pair.
            throw new ArgumentOutOfRangeException(nameof(id), "Plugin not found with the given ID.");
        }

        public bool CheckIsLoaded(string pluginKey, string pluginId)
        {
            // Scans every registered pair and needs both the startup Key and the PluginID to
            // match, so the cost grows with the number of loaded plugins.
            return _plugins.Values.Any(x => x.Plugin.PluginMetaData.StartupInfo.Key == pluginKey &&
                                            x.Plugin.PluginMetaData.StartupInfo.PluginID == pluginId);
        }
    }
}
