/*
 * Carries the services that a cell layout tab depends on. The constructor takes twenty services.
 * It hands six of them to the TabEnvironment base and stores the other fourteen in get-only
 * properties, so they are fixed once the environment is built. Nothing in the constructor calls or
 * validates the services; it only distributes them.
 */
using Dranetia.Phoenix.UI.Tab.Capabilities;
using Dranetia.Phoenix.UI.Tab.CellLayoutTab.Capabilities;

namespace Dranetia.Phoenix.UI.Tab.CellLayoutTab
{
    using Dranetia.Phoenix.Common.Extensions;
    using Dranetia.Phoenix.Common.Logging;
    using Dranetia.Phoenix.Common.Threading;
    using Dranetia.Phoenix.PluginHost.Host;
    using Dranetia.Phoenix.UI.Login;
    using Dranetia.Phoenix.UI.Monitors;
    using Dranetia.Phoenix.UI.Prime.Salvo.SavedViews;
    using Dranetia.Phoenix.UI.Tab.CollabTab;
    using Dranetia.Phoenix.UI.Tab.Navigation;
    using Dranetia.Phoenix.UI.Tab.SyncPlayback;
    using Dranetia.Phoenix.UI.Tab.ViewModel;
    using Dranetia.Phoenix.UI.Util;
    using Dranetia.Phoenix.UI.Util.Keyboard;
    using Dranetia.Phoenix.UI.Util.Shutdown;
    using Dranetia.Phoenix.UI.ViewModel;
    using Dranetia.Serenity.Interfaces.Custom;

    public class CellLayoutTabEnvironment : TabEnvironment
    {
        /// <summary>
        /// The messenger is MvvmLight's IMessenger. The base call receives layoutManager before
        /// workspaceManager, which is the reverse of this constructor's parameter order, so keep
        /// the base signature in mind when editing either list. No argument is null-checked here.
        /// </summary>
        public CellLayoutTabEnvironment(IShutdownManager shutdownManager, GalaSoft.MvvmLight.Messaging.IMessenger messenger, IGlobalWindowManager globalWindowManager, ILoginManager loginManager, IWorkspaceManager workspaceManager, ITabLayoutManager layoutManager, IPlaybackManagerFactory playbackManagerFactory, ICellSwapManager cellSwapManager, ISavedViewManager savedViewManager, ITooltipManager tooltipManager, Dranetia.Phoenix.Shared.Util.ISecurityManager securityManager, ICollabTabManager collabTabManager, IKeyboardShortcutManager keyboardShortcutManager, IViewModelFactory viewModelFactory, IPluginFactory pluginFactory, IPluginFinder pluginFinder, INavigationManager navigationManager, IMonitorManager monitorManager, IDispatcher dispatcher, ISendToHelper sendToHelper)
            : base(shutdownManager, messenger, globalWindowManager, loginManager, layoutManager, workspaceManager)
        {
            // Each remaining service is stored as given. Assignment order does not matter because
            // none of them is used during construction.
            this.PlaybackManagerFactory = playbackManagerFactory;
            this.CellSwapManager = cellSwapManager;
            this.SavedViewManager = savedViewManager;
            this.TooltipManager = tooltipManager;
            this.SecurityManager = securityManager;
            this.CollabTabManager = collabTabManager;
            this.KeyboardShortcutManager = keyboardShortcutManager;
            this.ViewModelFactory = viewModelFactory;
            this.PluginFactory = pluginFactory;
            this.PluginFinder = pluginFinder;
            this.NavigationManager = navigationManager;
            this.MonitorManager = monitorManager;
			this.Dispatcher = dispatcher;
            this.SendToHelper = sendToHelper;
        }

        /// <summary>
        /// Get-only auto-properties, assigned only in the constructor.
        /// </summary>
        public IPlaybackManagerFactory PlaybackManagerFactory { get; }
        public ICellSwapManager CellSwapManager { get; }
        public ISavedViewManager SavedViewManager { get; }
        public ITooltipManager TooltipManager { get; }
        /// <summary>
        /// Written with its full namespace, so it refers to the ISecurityManager in
        /// Dranetia.Phoenix.Shared.Util.
        /// </summary>
        public Dranetia.Phoenix.Shared.Util.ISecurityManager SecurityManager { get; }
        public ICollabTabManager CollabTabManager { get; }
        public IKeyboardShortcutManager KeyboardShortcutManager { get; }
        public IViewModelFactory ViewModelFactory { get; }
        public IPluginFactory PluginFactory { get; }
        public IPluginFinder PluginFinder { get; }
        public INavigationManager NavigationManager { get; }
        public IMonitorManager MonitorManager { get; }
        public IDispatcher Dispatcher { get; }
        public ISendToHelper SendToHelper { get; }
    }
}
