/*
 * Gives plugin-side code one object per host service interface, each a proxy built over the same
 * IPC channel and instance id, with some also given the plugin adapter, clock, scheduler or
 * logger. Load must be called once the plugin is attached: it opens the host's push stream of
 * dimension changes and republishes each message as a Unit on DimensionChanges, then flags the
 * overlay as ready for notifications. The window position monitors in ClientSidePluginModel
 * subscribe to DimensionChanges.
 */
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Subjects;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Interfaces.Log;
using Dranetia.Phoenix.PluginHost.Extensions;
using Dranetia.Phoenix.PluginHost.IPC.Services;
using Dranetia.Phoenix.PluginHostInterfaces;
using NodaTime;

namespace Dranetia.Phoenix.PluginHost.Client.HostCommunication
{
    /// <summary>
    /// This IPC client handles the communication that is started by the lightweight client
    /// which executes in the same process as the PluginContainerManager for the plugin.
    /// </summary>
    internal class HostAdapter : ClientBase, IHostAdapter
    {
        private readonly IPluginClientIpc _pluginToHostIpc;
        /// <summary>
        /// Rx Subject: it does not replay, so subscribers only see changes pushed after they
        /// subscribe.
        /// </summary>
        private readonly Subject<Unit> _dimensionChanges;

        public HostAdapter(IPluginClientIpc pluginToHostIpc, IPluginAdapter pluginAdapter, IClock clock, IScheduler scheduler,
            int parentProcessId, string id, ILogger logger, bool isDiscoverPlugin)
            : base(id)
        {
            _pluginToHostIpc = pluginToHostIpc;

            // Every service shares the same IPC channel and id, so calls from any of them go to
            // the same host instance.
            Core = new IXMERIAHost1(pluginToHostIpc, pluginAdapter, id);
            General = new IXMERIAHostGeneral(pluginToHostIpc, pluginAdapter, id);
            DragDrop = new IXMERIAHostRegisterForDragDrop(pluginToHostIpc, id);
            // Host receives this adapter itself plus the parent process id; ClientSidePluginModel
            // gives this Host to PluginLoader.
            Host = new Host(this, pluginToHostIpc, parentProcessId, id);
            Joystick = new IXMERIAHostJoystick(pluginToHostIpc, pluginAdapter, id);
            Overlay = new IXMERIAHostOverlay(pluginToHostIpc, pluginAdapter, clock, scheduler, id);
            // OverlayEx is the same object as Overlay, seen through a second interface; the cast
            // targets the type created on the previous line.
            OverlayEx = (IXMERIAHostOverlay)Overlay;
            VideoOverlay = new IXMERIAHostVideoOverlay(pluginToHostIpc, pluginAdapter, clock, scheduler, id);
            Serenity = new IXMERIAHostSerenity(pluginToHostIpc, id);
            StreamPosition = new IXMERIAHostSetVideoPosition(pluginToHostIpc, clock, logger, id);
            OverlayDrawingService = new IXMERIAHostOverlayDrawingService(pluginToHostIpc, id);
            LookupDataSourceIds = new IXMERIAHostLookupDatasourceIDs(pluginToHostIpc, id);
            SetDataSource = new IXMERIAHostSetDatasource(pluginToHostIpc, id);
            PlaybackController = new IXMERIAHostVideoControls(pluginToHostIpc, logger, pluginAdapter, id);

            _dimensionChanges = new Subject<Unit>();
        }

        /// <summary>
        /// Causes IPC Client to initiate communication at startup.
        /// </summary>
        public void Load()
        {
            // The stream is subscribed before the ready flag is set.
            SubscribeToSizeAndPositionChanges();
            OverlayInternal.IsPluginReadyToReceiveNotifications = true;
        }

        private void SubscribeToSizeAndPositionChanges()
        {
            // Headers comes from ClientBase, built with the id; RunAsync is not awaited, so Load
            // returns at once while the stream is read in the background, and each message's
            // content is dropped in favour of a bare signal.
            _pluginToHostIpc.NotificationService.PushDimensionChanges(new Request(), Headers).ResponseStream.ForEach(p =>
                {
                    _dimensionChanges.OnNext(Unit.Default);
                }).RunAsync();
        }

        #region IHostAdapter

        /// <inheritdoc/>
        public IOCCHost1 Core { get; }

        /// <inheritdoc/>
        public IOCCHostGeneral General { get; }

        /// <inheritdoc/>
        public IOCCHostRegisterForDragDrop DragDrop { get; }

        /// <inheritdoc/>
        public IHost Host { get; }

        /// <inheritdoc/>
        public IOCCHostJoystick Joystick { get; }

        /// <inheritdoc/>
        public IOCCHostOverlay Overlay { get; }

        /// <summary>
        /// An as-cast: yields null when Overlay does not implement the internal interface, which
        /// Load then dereferences.
        /// </summary>
        public IOCCHostOverlayInternal OverlayInternal => Overlay as IOCCHostOverlayInternal;

        public IOCCHostOverlayEx OverlayEx { get; }

        /// <inheritdoc/>
        public IOCCHostVideoOverlay VideoOverlay { get; }

        /// <inheritdoc/>
        public IOCCHostOverlayDrawingService OverlayDrawingService { get; }

        /// <inheritdoc/>
        public IOCCHostSerenity Serenity { get; }

        /// <inheritdoc/>
        public IOCCHostPlaybackController PlaybackController { get; }

        /// <inheritdoc/>
        public IOCCHostLookupDatasourceIDs LookupDataSourceIds { get; }

        /// <inheritdoc/>
        public IObservable<Unit> DimensionChanges => _dimensionChanges;

        /// <inheritdoc/>
        public IOCCHostSetDatasource SetDataSource { get; }

        /// <inheritdoc/>
        public IOCCHostSetVideoPosition StreamPosition { get; }

        #endregion
    }
}
