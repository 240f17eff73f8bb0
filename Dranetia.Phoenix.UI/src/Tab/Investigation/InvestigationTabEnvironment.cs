using System;

using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.PluginHost.Host;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Monitors;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Prime.Salvo.SavedViews;
using Dranetia.Phoenix.UI.Tab.CellLayoutTab;
using Dranetia.Phoenix.UI.Tab.CollabTab;
using Dranetia.Phoenix.UI.Tab.Navigation;
using Dranetia.Phoenix.UI.Tab.SyncPlayback;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Keyboard;
using Dranetia.Phoenix.UI.Util.Shutdown;
using Dranetia.Phoenix.UI.Util.WindowManager;
using Dranetia.Phoenix.UI.ViewModel;

using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Services.ModalDialog;

namespace Dranetia.Phoenix.UI.Tab.Investigation
{
    /// <summary>
    /// Tab Investigation Environment.
    /// </summary>
    public class InvestigationTabEnvironment : CellLayoutTabEnvironment
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvestigationTabEnvironment"/> class.
        /// </summary>
        /// <param name="shutdownManager">The shutdown manager.</param>
        /// <param name="messenger">The messenger.</param>
        /// <param name="globalWindowManager">The global window manager.</param>
        /// <param name="loginManager">Login manager.</param>
        /// <param name="workspaceManager">The workspace manager.</param>
        /// <param name="layoutManager">The layout manager.</param>
        /// <param name="playbackManagerFactory">Playback manager factory.</param>
        /// <param name="cellSwapManager">The cells Swap manager.</param>
        /// <param name="savedViewManager">The saved view manager.</param>
        /// <param name="tooltipManager">The tooltip manager.</param>
        /// <param name="securityManager">The Security manager.</param>
        /// <param name="collabTabManager">A manager for concerns specific to the Collaborative Tab.</param>
        /// <param name="keyboardShortcutManager">Handling of Keyboard Shortcut actions.</param>
        /// <param name="viewModelFactory">Creates view models</param>
        /// <param name="pluginFactory">A plugin factory object.</param>
        /// <param name="pluginFinder">The plugin finder.</param>
        /// <param name="navigationManager">Tab cell navigation manager</param>
        /// <param name="monitorManager">The Monitor Info Manager.</param>
        /// <param name="dispatcher">Standard Dispatcher used throughout application.</param>
        /// <param name="sendToHelper">A SendToHelper instance.</param>
        /// <param name="clipManager">Provides and manages clips.</param>
        /// <param name="bookmarkManager">Provides and manages bookmarks.</param>
        /// <param name="modalDialogService">Modal dialog service.</param>
        /// <param name="customUiComponent">The CustomUiComponent.</param>
        public InvestigationTabEnvironment(
            IShutdownManager shutdownManager,
            IMessenger messenger,
            IGlobalWindowManager globalWindowManager,
            ILoginManager loginManager,
            IWorkspaceManager workspaceManager,
            ITabLayoutManager layoutManager,
            IPlaybackManagerFactory playbackManagerFactory,
            ICellSwapManager cellSwapManager,
            ISavedViewManager savedViewManager,
            ITooltipManager tooltipManager,
            ISecurityManager securityManager,
            ICollabTabManager collabTabManager,
            IKeyboardShortcutManager keyboardShortcutManager,
            IViewModelFactory viewModelFactory,
            IPluginFactory pluginFactory,
            IPluginFinder pluginFinder,
            INavigationManager navigationManager,
            IMonitorManager monitorManager,
            IDispatcher dispatcher,
            ISendToHelper sendToHelper,
            IClipManager clipManager,
            IBookmarkManager bookmarkManager,
            IModalDialogService modalDialogService,
            ICustomUiComponent customUiComponent)
        : base(
            shutdownManager,
            messenger,
            globalWindowManager,
            loginManager,
            workspaceManager,
            layoutManager,
            playbackManagerFactory,
            cellSwapManager,
            savedViewManager,
            tooltipManager,
            securityManager,
            collabTabManager,
            keyboardShortcutManager,
            viewModelFactory,
            pluginFactory,
            pluginFinder,
            navigationManager,
            monitorManager,
            dispatcher,
            sendToHelper)
        {
            // Services needed by the investigation tab beyond those of the cell layout
            // environment. All other services are passed to the base unchanged.
            ClipManager = clipManager;
            BookmarkManager = bookmarkManager;
            ModalDialogService = modalDialogService;
            CustomUiComponent = customUiComponent;
        }

        public IClipManager ClipManager { get; }

        public IBookmarkManager BookmarkManager { get; }

        public IModalDialogService ModalDialogService { get; }

        public ICustomUiComponent CustomUiComponent { get; }
    }
}
