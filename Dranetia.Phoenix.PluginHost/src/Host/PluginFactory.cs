/*
 * Finds the installed plugins and starts each plugin instance in its own process. Plugins talk
 * back through a shared HostServer whose notifications run on one event-loop scheduler. Discovery
 * runs once and is cached as a task. CreateNewInstance builds a model and its cleanup chain,
 * starts the process, waits for it to report a port, then sends the load request over IPC. Dispose
 * cancels discovery, waits a bounded time for it to stop, then tears down the server and the
 * scheduler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading;
using System.Threading.Tasks;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;

using Functional.Option;

using Dranetia.Phoenix.Interfaces.Log;
using Dranetia.Phoenix.Interfaces.Plugins;
using Dranetia.Phoenix.Interfaces.Windows;
using Dranetia.Phoenix.PluginHost.Extensions;
using Dranetia.Phoenix.PluginHost.Host.Core;
using Dranetia.Phoenix.PluginHost.Host.Core.Discovery;
using Dranetia.Phoenix.PluginHost.Host.ClientCommunication;
using Dranetia.Phoenix.PluginHost.IPC.Services;
using Dranetia.Phoenix.PluginHostInterfaces;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Phoenix.UI.PluginHost;

namespace Dranetia.Phoenix.PluginHost.Host
{
    public class PluginFactory : IPluginFactory
    {
        /// <summary>
        /// Wait per poll when stopping discovery; with DISPOSE_RETRY_COUNT of 30, Dispose waits at
        /// most about 30 × 500 ms = 15 s.
        /// </summary>
        private static TimeSpan DISPOSE_TIMEOUT = TimeSpan.FromMilliseconds(500.0);

        private static readonly int DISPOSE_RETRY_COUNT = 30;

        private readonly IPluginDiscoveryService _discoveryService;
        private readonly IPluginCredentialContainer _credentialContainer;
        private readonly ILogger _logger;
        private readonly HostServer _server;
        private readonly IWindowDimensionChangeProvider _windowDimensionChangeProvider;
        private readonly ISchedulerFactory _schedulerFactory;
        private readonly IScheduler _pluginNotificationScheduler;

        /// <summary>
        /// Null until DiscoverPlugins first runs; after that it is the single cached discovery
        /// task.
        /// </summary>
        private Task<ISet<PluginMetaData>> _discoveredPlugins;
        /// <summary>
        /// Passed to the discovery service so Dispose can cancel a discovery still in progress.
        /// </summary>
        private readonly CancellationTokenSource _discoveryCTS;

        public PluginFactory(IPluginDiscoveryService discoveryService, IPluginCredentialContainer credentialContainer, ILogger logger, ISchedulerFactory schedulerFactory,
            ISecurityManager securityManager, IWindowDimensionChangeProvider windowDimensionChangeProvider)
        {
            _discoveryService = discoveryService;
            _credentialContainer = credentialContainer;
            _logger = logger;
            _pluginNotificationScheduler = schedulerFactory.GetEventLoopScheduler("PluginNotifications");
            _server = new HostServer(securityManager, _pluginNotificationScheduler, logger);
            _windowDimensionChangeProvider = windowDimensionChangeProvider;
            _schedulerFactory = schedulerFactory;
            _discoveryCTS = new CancellationTokenSource();
        }

        public Task<ISet<PluginMetaData>> DiscoverPlugins()
        {
            // The first call starts discovery; later calls return the same task, even one that
            // faulted, so discovery is never repeated.
            var discoveredPlugins = _discoveredPlugins ?? DiscoverPluginsInternal();

            _discoveredPlugins = discoveredPlugins;

            return _discoveredPlugins;
        }

        public Option<PluginMetaData> Get(string id, string key)
        {
            // Returns an empty option while discovery is still running instead of blocking on the
            // result.
            if (_discoveredPlugins.IsCompleted == false)
            {
                return default(Option<PluginMetaData>);
            }

            // Returns the first plugin whose ID and key both match; both comparisons are exact and
            // case-sensitive.
            return Option.Create(_discoveredPlugins
                    .Result
                    .FirstOrDefault(p => p.StartupInfo.PluginID.Equals(id) &&
                                         p.StartupInfo.Key.Equals(key)));
        }

        public Option<PluginMetaData> Get(ISerPlugin serPlugin)
        {
            return Get(serPlugin.PluginID, serPlugin.PluginKey);
        }

        public async Task<PluginModel> CreateNewInstance(int ownerWindowHandle, int hwnd, int hwndVideo, PluginMetaData pluginMetaData, string savedState, IPluginRequestAssistant assistant, CancellationToken token)
        {
            // The model is attached to the assistant before startup so the server can use it while
            // the process starts.
            var plugin = new Core.Plugin(_logger);
            var model = CreatePluginModel(hwnd, hwndVideo, plugin, pluginMetaData);
            assistant.PluginModel = model;

            try
            {
                // This will prevent invalid delegates from pointing to a disposed of plugin model.
                using (var pluginStartupErrorHandler = new PluginStartupErrorHandler(model))
                {
                    // The order matters: loading needs the IPC client that StartPluginProcess sets
                    // on the model.
                    await StartPluginProcess(plugin, model, assistant, pluginMetaData);
                    await LoadPluginIntoPluginProcess(ownerWindowHandle, hwnd, hwndVideo, pluginMetaData, model, savedState);
                }
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                // On any failure the model is disposed, which stops the process and removes it
                // from the server. The assistant is cleared and the exception is rethrown.
                model.Dispose();
                assistant.PluginModel = null;
                throw;
            }

            // Cancellation is checked only after both steps finish, so a cancelled start still
            // runs fully before being torn down.
            if (token.IsCancellationRequested == true)
            {
                model.Dispose();
                assistant.PluginModel = null;
                throw new TaskCanceledException("Start plugin instance workflow cancelled.");
            }

            return model;
        }

        public void Dispose()
        {            
            _discoveryCTS.Cancel(true);
            _discoveryCTS.Token.WaitHandle.WaitOne(DISPOSE_TIMEOUT);

            for (int ii = DISPOSE_RETRY_COUNT; ii > 0; --ii)
            {
                // A discovery task that was never started counts as finished.
                var discoveryStatus = _discoveredPlugins?.Status ?? TaskStatus.RanToCompletion;

                Log.Debug($"Plugin discovery: {discoveryStatus}");

                // Any status outside these three, including faulted or cancelled, ends the wait at
                // once.
                if (discoveryStatus != TaskStatus.Running &&
                    discoveryStatus != TaskStatus.WaitingForChildrenToComplete &&
                    discoveryStatus != TaskStatus.WaitingForActivation)
                {
                    break;
                }

                Thread.Sleep(DISPOSE_TIMEOUT);
            }

            // The server and scheduler are disposed only after the discovery wait, whether or not
            // discovery actually stopped.
            _server.Dispose();
            (_pluginNotificationScheduler as IDisposable)?.Dispose();
        }

        private PluginModel CreatePluginModel(int hwnd, int hwndVideo, Core.Plugin plugin, PluginMetaData pluginMetaData)
        {
            // Stops the plugin process unless it has already exited.
            var pluginProcessDisposer = Disposable.Create(() =>
            {
                if (plugin.Process.HasExited == false)
                {
                    plugin.Stop();
                }
            });

            // Application cleanup. pluginProcessDisposer <- global state.
            CompositeDisposable pluginDisposer = new CompositeDisposable(pluginProcessDisposer);

            // The model gets the composite so that disposing the model runs every cleanup step
            // added below.
            var model = new PluginModel(pluginMetaData, pluginDisposer, _schedulerFactory);

            // Disposed of when either:
            //  - Plugin crashed.
            //  - User disposed of a plugin, and plugin agreed to shutdown.
            var pluginRemover = Disposable.Create(() =>
            {
                // Removal by instance ID can fail if the server no longer holds the model; that
                // case is only logged.
                if (_server.Remove(model.InstanceID) == false)
                {
                    _logger.Warn("An attempt to remove " + pluginMetaData.Name + " from the internal collection was not successful.");
                }
            });

            // CompositeDisposable disposes in the order items were added, so the process is
            // stopped before the model leaves the server and before the window subscriptions end.
            pluginDisposer.Add(pluginRemover);

            // The plugin window and the video window are watched separately, and either one raises
            // a dimension change on the model.
            var positionChanges = SubscribeToPositionAndSizeChanges(hwnd, model);

            pluginDisposer.Add(positionChanges);

            var videoPositionChanges = SubscribeToPositionAndSizeChanges(hwndVideo, model);
            pluginDisposer.Add(videoPositionChanges);

            return model;
        }

        private async Task StartPluginProcess(Core.Plugin plugin, PluginModel model, IPluginRequestAssistant assistant, PluginMetaData pluginMetaData)
        {
            string pluginPath = pluginMetaData.StartupInfo.FullAssemblyPath;
            // Any Bits value other than 64 starts a 32-bit host.
            bool is64Bit = (pluginMetaData.StartupInfo.Bits == 64);
            // Hardware rendering is used only for content plugins, never for overlays.
            bool useHardwareRendering = pluginMetaData.Type == PluginType.CONTENT;

            // Plugin.Start is synchronous and blocking, but we'll run it async on a thread
            await Task.Run(() =>
            {
                plugin.Start(_server.Port, is64Bit, false, pluginPath, model.InstanceID, useHardwareRendering);
            });

            // The model is registered with the server before waiting, so the plugin's startup
            // report can be matched to this instance ID.
            _server.Add(model, assistant);

            // At this point the process is running, so lets monitor the process.    
            model.StartMonitoring(plugin.Process);

            // Returns the port the plugin process reports once it is ready.
            var pluginPort = await _server.WaitForPluginToStart(model.InstanceID);

            // A process that exited during the wait is treated as a failed start, and no IPC
            // client is created.
            if (plugin.Process.HasExited)
            {
                throw new TaskCanceledException("The plugin process exited unexpectedly.");
            }

            model.Ipc = new PluginHostIpc(pluginPort);
        }

        private async Task LoadPluginIntoPluginProcess(int ownerHandle, int hwnd, int hwndVideo, PluginMetaData pluginMetaData, PluginModel model, string savedState)
        {
            var secureCredentialKey = pluginMetaData.PasswordKey;

            // Uses an empty password when none is saved under the plugin's password key.
            string password = _credentialContainer.GetSavedPassword(secureCredentialKey).ValueOr(string.Empty);

            // Load the plugin
            var request = new LoadPluginRequest
            {
                Credentials = password ?? string.Empty,
                State = savedState ?? string.Empty,
                Window = new Window { Handle = hwnd },
                PluginStartUpInfo = pluginMetaData.StartupInfo.ToStartUpInfo(),
                OwnerWindow = new Window { Handle = ownerHandle },
                VideoWindow = new Window { Handle = hwndVideo }
            };

            var response = await model.Ipc.PluginService.LoadPluginAsync(request);

            // A null response counts as a failure, the same as DidSucceed being false.
            if (response?.DidSucceed != true)
            {
                throw new PluginException("Failed to load plugin.", response?.Message ?? "Unknown error occured.");
            }
        }

        private IDisposable SubscribeToPositionAndSizeChanges(int hwnd, PluginModel model)
        {
            // Keeps only notifications for this handle and drops their content, so the model
            // learns that a change happened but not the new size.
            return _windowDimensionChangeProvider.Where(p => p == new IntPtr(hwnd)).Select(p => Unit.Default).Subscribe(size =>
            {
                model.DimensionChange.OnNext(size);
            });
        }

        private async Task<ISet<PluginMetaData>> DiscoverPluginsInternal()
        {
            // This potentially returns plugins with duplicate ids. Same IDs are bad.
            // We will remove duplicates. One may want to report an error, but we make no
            //  guarantee about which one will be selected.
            var mappedMetaDatas = (await _discoveryService.DiscoverPlugins(_discoveryCTS))
                .Select(p => new PluginMetaData(p)).ToList();

            // Only logs duplicates; the HashSet below collapses items that PluginMetaData.Equals
            // treats as equal, keeping the first one added.
            CheckForDuplicates(mappedMetaDatas);

            return new HashSet<PluginMetaData>(mappedMetaDatas);
        }


        private static void CheckForDuplicates(List<PluginMetaData> mappedMetaDatas)
        {
            // Distinct uses PluginMetaData's own equality, so what counts as a duplicate depends
            // on that type.
            var noDupMetaDatas = mappedMetaDatas.Distinct().ToList();

            if(mappedMetaDatas.Count == noDupMetaDatas.Count)
            {
                return;
            }

            Log.Warn("One or more plugins have the same ID and Key. Only the first detected plugin will be shown in the list");

            // Counts each distinct item in the full list and warns for those seen more than once.
            // For example, A, B, A gives A=2 and B=1, so only A is reported.
            foreach (var duplicate in noDupMetaDatas
                                        .ToDictionary(p => p, p => mappedMetaDatas.Count(q => q.Equals(p)))
                                        .Where(p => p.Value > 1)
                                        .Select(p => p.Key))
            {
                Log.Warn(                    
                    "Duplicated plugin " + duplicate.Name + " " + duplicate.Description + " " +
                        duplicate.FullAssemblyPath + ".");
            }
        }

        private void PluginLoadingError(object sender, PluginErrorEventArgs args)
        {
            Log.Error("Couldn't load a plugin: " + args.Message + ".", args.Exception);
        }

        private void PluginUnloadingError(object sender, PluginErrorEventArgs args)
        {
            Log.Error("Couldn't unload a plugin: " + args.Message + ".", args.Exception);
        }

        public bool IsMapLoaded
        {
            get
            {
                // Each check passes the key first and the ID second to the server.
                return _server.CheckIsLoaded(PluginModel.MAPPING_DEVELOPER_KEY, PluginModel.MAPPING_PLUGIN_ID);
            }
        }

        public bool IsStreetMapLoaded
        {
            get
            {
                return _server.CheckIsLoaded(PluginModel.STREETMAP_PLUGIN_KEY, PluginModel.STREETMAP_PLUGIN_ID);
            }
        }

        public bool IsVxMapsLoaded
        {
            get
            {
                return _server.CheckIsLoaded(PluginModel.VXMAPS_PLUGIN_KEY, PluginModel.VXMAPS_PLUGIN_ID);
            }
        }
    }
}
