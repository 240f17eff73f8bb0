/*
 * Dependency bundle for video cells. The constructor takes thirty services, passes nine to
 * CellEnvironment, and stores the other twenty-one in get-only properties. Cells can then reach
 * everything through this one object. Nothing here creates or validates the services; it only
 * keeps the references it is given.
 */
using GalaSoft.MvvmLight.Messaging;
using NodaTime;
using Dranetia.Phoenix.Common.Playback;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Services.Video;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Cell.Helpers;
using Dranetia.Phoenix.UI.Cell.Plugin;
using Dranetia.Phoenix.UI.Cell.Ptz.Digital;
using Dranetia.Phoenix.UI.Cell.Ptz.LinkedPtz;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Monitors;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Tab.Navigation;
using Dranetia.Phoenix.UI.Tab.SyncPlayback;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Tucson.Core.Immersive;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Connection;
using Dranetia.Phoenix.UI.Util.Shutdown;
using Dranetia.Phoenix.UI.Util.WindowManager;

namespace Dranetia.Phoenix.UI.Cell.Util
{
    public class VideoCellEnvironment : CellEnvironment
    {
        /// <summary>
        /// The nine shared services go to the base in its own parameter order (playback factory,
        /// workspace, login, bookmark, security, global window, navigation, dispatcher, monitor),
        /// not in the order they appear here. Adding a parameter needs both a new property and an
        /// assignment below, or the value is lost.
        /// </summary>
        public VideoCellEnvironment(
            ITucsonControllerFactory tucsonControllerFactory, 
            ISchedulerFactory schedulerFactory,
            IWorkspaceManager workspaceManager,
            IPlaybackManagerFactory playbackManagerFactory,
            IBookmarkManager bookmarkManager,
            ICellDataSourceHelper cellDataSourceHelper,
            IClock clock,
            ISecurityManager securityManager,
            ILoginManager loginManager,
            ISendToHelper sendToHelper,
            IDispatcher dispatcher,
            ImmersivePtzOperationsFactory immersivePtzOperationsFactory,
            DigitalZoomNotificationManager digitalZoomNotificationManager,
            IConnectionManager connectionManager,
            IClipManager clipManager,
            IGlobalWindowManager globalWindowManager,
            IAudioPlayer audioPlayer,
            INavigationManager navigationManager,
            IDranetiaToolsManager dranetiaToolsManager,
            IMonitorManager monitorManager,
            IPluginViewModelFactory pluginViewModelFactory,
            IShutdownManager shutdownManager,
            IConfigurationProvider configProvider,
            IJoystickManager joystickManager,
            JumpToPopupViewModel jumpToPopupModel,
            IMessenger messenger,
            ILinkedPtzManager linkedPtzManager,
            IMemoryManager memoryManager,
            IModalDialogService modalDialogService,
            ICustomUiComponent customUiComponent) : base(playbackManagerFactory, workspaceManager, loginManager, bookmarkManager, securityManager, globalWindowManager, navigationManager, dispatcher, monitorManager)
        {
            // Arguments are stored without null checks, so a missing registration only shows up
            // later, when a cell uses that property.
            TucsonControllerFactory = tucsonControllerFactory;
            SchedulerFactory = schedulerFactory;
            CellDataSourceHelper = cellDataSourceHelper;
            Clock = clock;
            SendToHelper = sendToHelper;
            ImmersivePtzOperationsFactory = immersivePtzOperationsFactory;
            DigitalZoomNotificationManager = digitalZoomNotificationManager;
            ConnectionManager = connectionManager;
            ClipManager = clipManager;
            AudioPlayer = audioPlayer;
            DranetiaToolsManager = dranetiaToolsManager;
            PluginViewModelFactory = pluginViewModelFactory;
            ShutdownManager = shutdownManager;
            // Two names differ between parameter and property: configProvider is stored as
            // ConfigurationProvider, and jumpToPopupModel as JumpToPopupViewModel.
            ConfigurationProvider = configProvider;
            JoystickManager = joystickManager;
            JumpToPopupViewModel = jumpToPopupModel;
            Messenger = messenger;
            LinkedPtzManager = linkedPtzManager;
            MemoryManager = memoryManager;
            ModalDialogService = modalDialogService;
            CustomUiComponent = customUiComponent;
        }

        /// <summary>
        /// None of these properties has a setter, so every cell that shares an environment sees the
        /// same service instances for its whole lifetime.
        /// </summary>
        public ITucsonControllerFactory TucsonControllerFactory { get; }
        public ISchedulerFactory SchedulerFactory { get; }
        public ICellDataSourceHelper CellDataSourceHelper { get; }
        public IClock Clock { get; }
        public ISendToHelper SendToHelper { get; }
        /// <summary>
        /// This property and the next are typed as concrete classes rather than interfaces, so
        /// anything passed in must be that class or a subclass of it.
        /// </summary>
        public ImmersivePtzOperationsFactory ImmersivePtzOperationsFactory { get; }
        public DigitalZoomNotificationManager DigitalZoomNotificationManager { get; }
        public IConnectionManager ConnectionManager { get; }
        public IClipManager ClipManager { get; }
        public IAudioPlayer AudioPlayer { get; }
        public IDranetiaToolsManager DranetiaToolsManager { get; }
        public IPluginViewModelFactory PluginViewModelFactory { get; }
        public IShutdownManager ShutdownManager { get; }
        public IConfigurationProvider ConfigurationProvider { get; }
        public IJoystickManager JoystickManager { get; }
        /// <summary>
        /// A single view model instance is held here, so every cell that shares this environment
        /// gets the same popup state.
        /// </summary>
        public JumpToPopupViewModel JumpToPopupViewModel { get; }
        public IMessenger Messenger { get; }
        public ILinkedPtzManager LinkedPtzManager { get; }
        public IMemoryManager MemoryManager { get; }
        public IModalDialogService ModalDialogService { get; }
        public ICustomUiComponent CustomUiComponent { get; }
    }
}
