using System;
using System.Diagnostics;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.PluginHost.IPC.Services;
using Dranetia.Phoenix.UI.PluginHost;

namespace Dranetia.Phoenix.PluginHost.Host
{
    /// <summary>
    /// The host's side of one running plugin instance: its IPC client, the notification streams
    /// the host pushes to it, and the disposer that ends its container process.
    /// </summary>
    public class PluginModel : IDisposable
    {
        public const string MAPPING_DEVELOPER_KEY = "MAPPING_DEVELOPER_KEY";
        public const string MAPPING_PLUGIN_ID = "MAPPING_PLUGIN_ID";
        public const string STREETMAP_PLUGIN_KEY = "STREETMAP_PLUGIN_KEY";
        public const string STREETMAP_PLUGIN_ID = "STREETMAP_PLUGIN_ID";
        public const string VXMAPS_PLUGIN_KEY = "VXMAPS_PLUGIN_KEY";
        public const string VXMAPS_PLUGIN_ID = "VXMAPS_PLUGIN_ID";

        private readonly CompositeDisposable _disposer;

        public PluginModel(PluginMetaData pluginMetaData, CompositeDisposable disposer, ISchedulerFactory schedulerFactory)
        {
            PluginMetaData = pluginMetaData;
            _disposer = disposer;
            InstanceID = Guid.NewGuid().ToString();
        }

        public event EventHandler<PluginErrorEventArgs> Error;

        public string InstanceID { get; }

        public PluginMetaData PluginMetaData { get; }

        public string Name => PluginMetaData.Name;

        public IPluginHostIpc Ipc { get; set; }

        public bool IsDisposed { get; private set; }

        public JoystickLimits JoystickLimits { get; } = JoystickLimits.GetDefaults();

        public Subject<Unit> DimensionChange { get; } = new Subject<Unit>();

        public Subject<DataSource> DataSourcesShown { get; } = new Subject<DataSource>();

        public Subject<DataSource> DataSourcesRemoved { get; } = new Subject<DataSource>();

        public Subject<DataSourceState> PlaybackState { get; } = new Subject<DataSourceState>();

        public Subject<JoystickInput> JoystickInput { get; } = new Subject<JoystickInput>();

        public Subject<bool> ThumbnailPreferenceEnabled { get; } = new Subject<bool>();

        public Subject<VideoViewDigitalPtzInfo> VideoViewDigitalPtzInfo { get; } = new Subject<VideoViewDigitalPtzInfo>();

        public Subject<VideoViewStreamAspectRatio> VideoViewStreamAspectRatio { get; } = new Subject<VideoViewStreamAspectRatio>();

        public Subject<VideoViewWindow> VideoViewWindow { get; } = new Subject<VideoViewWindow>();

        public void FireError(PluginErrorEventArgs args)
        {
            Error?.Invoke(this, args);
        }

        /// <summary>
        /// A container process that ends while the model is alive has crashed: the error is
        /// reported and the model disposed.
        /// </summary>
        public void StartMonitoring(Process process)
        {
            process.EnableRaisingEvents = true;
            process.Exited += (s, e) =>
            {
                if (IsDisposed)
                {
                    return;
                }

                FireError(new PluginErrorEventArgs($"The plugin {Name} has stopped unexpectedly."));
                Dispose();
            };
        }

        /// <summary>
        /// Asks the plugin to shut down; a plugin that agrees asks the host to close it.
        /// </summary>
        public async Task Stop()
        {
            var response = await Ipc.PluginService.ShutdownAsync(new Request());
            if (!response.DidSucceed)
            {
                throw new PluginException("Failed to stop plugin.", response.Message);
            }
        }

        public async Task<string> GetState()
        {
            var response = await Ipc.PluginService.GetPluginStateAsync(new Request());
            if (!response.Response.DidSucceed)
            {
                throw new PluginException("Failed to get the plugin state.", response.Response.Message);
            }
            return response.PluginState?.State;
        }

        public async Task SwitchWindow(int hwnd, int hwndVideo = 0)
        {
            var request = new SwitchWindowRequest
            {
                Window = new Window { Handle = hwnd },
                VideoWindow = new Window { Handle = hwndVideo }
            };
            var response = await Ipc.PluginService.SwitchWindowAsync(request);
            if (!response.DidSucceed)
            {
                throw new PluginException("Failed to switch the plugin window.", response.Message);
            }
        }

        /// <summary>
        /// Hands the (map) plugin the data source to center on.
        /// </summary>
        public async Task CenterOnMap(DataSource dataSource)
        {
            var response = await Ipc.PluginService.SetDataSourceAsync(new SetDataSourceRequest { DataSource = dataSource });
            if (!response.DidSucceed)
            {
                throw new PluginException("Failed to center the plugin on the data source.", response.Message);
            }
        }

        public async Task RunApplication()
        {
            await Ipc.PluginService.RunApplicationAsync(new Request());
        }

        public void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }
            IsDisposed = true;

            // Completing the streams ends the notification calls the plugin has open.
            DimensionChange.OnCompleted();
            DataSourcesShown.OnCompleted();
            DataSourcesRemoved.OnCompleted();
            PlaybackState.OnCompleted();
            JoystickInput.OnCompleted();
            ThumbnailPreferenceEnabled.OnCompleted();
            VideoViewDigitalPtzInfo.OnCompleted();
            VideoViewStreamAspectRatio.OnCompleted();
            VideoViewWindow.OnCompleted();

            Ipc?.Dispose();
            _disposer.Dispose();
        }

        public override string ToString() => $"{Name} ({InstanceID})";
    }
}
