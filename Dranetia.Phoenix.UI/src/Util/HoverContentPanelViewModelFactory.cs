/*
 * Builds hover-panel view models, passing each one the shared services injected once into the
 * factory, so callers supply only the model object. Bookmark hovers get just the bookmark manager.
 * Data source info panels get most of the services plus a freshly built helper for launching
 * associated video, which draws on the workspace, window, tab layout and navigation services.
 */
using Dranetia.Phoenix.UI.Util.Workspace;
namespace Dranetia.Phoenix.UI.Util
{
    using Dranetia.Phoenix.Common.Threading;
    using Dranetia.Phoenix.UI.Cell.Ptz.LinkedPtz;
    using Dranetia.Phoenix.UI.Login;
    using Dranetia.Phoenix.UI.Playback.Bookmarks;
    using Dranetia.Phoenix.UI.Playback.Managers;
    using Dranetia.Phoenix.UI.Prime.SourceList;
    using Dranetia.Phoenix.UI.Tab.Navigation;
    using Dranetia.Phoenix.UI.Util.Workspace;
    using Dranetia.Phoenix.UI.Util.WindowManager;
    using Dranetia.Serenity.Interfaces;

    public class HoverContentPanelViewModelFactory : IHoverContentPanelViewModelFactory
    {
        private readonly IDispatcher _dispatcher;
        private readonly IWorkspaceManager _workspaceManager;
        private readonly ILoginManager _loginManager;
        private readonly Shared.Util.ISecurityManager _securityManager;
        private readonly IDranetiaToolsManager _dranetiaToolsManager;
        /// <summary>
        /// Used only by NewBookmarkHoverViewModel.
        /// </summary>
        private readonly IBookmarkManager _bookmarkManager;
        private readonly Dranetia.Phoenix.Common.Threading.ISchedulerFactory _schedulerFactory;
        private readonly GalaSoft.MvvmLight.Messaging.IMessenger _messenger;
        private readonly ILinkedPtzManager _linkedPtzManager;
        /// <summary>
        /// The window, tab layout and navigation services are held only to build
        /// LaunchAssociatedVideoHelper; DataSourceInfoViewModel never receives them directly.
        /// </summary>
        private readonly IWindowComponent _windowComponent;
        private readonly ITabLayoutManager _tabLayoutManager;
        private readonly INavigationManager _navigationManager;

        /// <summary>
        /// Stores each dependency as given, without null checks.
        /// </summary>
        public HoverContentPanelViewModelFactory(
            IDispatcher dispatcher,
            IWorkspaceManager workspaceManager,
            ILoginManager loginManager,
            Shared.Util.ISecurityManager securityManager,
            IDranetiaToolsManager dranetiaToolsManager,
            IBookmarkManager bookmarkManager,
            Common.Threading.ISchedulerFactory schedulerFactory,
            GalaSoft.MvvmLight.Messaging.IMessenger messenger,
            ILinkedPtzManager linkedPtzManager,
            IWindowComponent windowComponent,
            ITabLayoutManager tabLayoutManager,
            INavigationManager navigationManager)
        {
            this._dispatcher = dispatcher;
            this._workspaceManager = workspaceManager;
            this._loginManager = loginManager;
            this._securityManager = securityManager;
            this._dranetiaToolsManager = dranetiaToolsManager;
            this._bookmarkManager = bookmarkManager;
            this._schedulerFactory = schedulerFactory;
            this._messenger = messenger;
            this._linkedPtzManager = linkedPtzManager;
            this._windowComponent = windowComponent;
            this._tabLayoutManager = tabLayoutManager;
            this._navigationManager = navigationManager;
        }

        public BookmarkHoverViewModel NewBookmarkHoverViewModel(BookmarkModel bookmarkModel)
        {
            return new BookmarkHoverViewModel(bookmarkModel, this._bookmarkManager);
        }

        /// <summary>
        /// Returns null rather than throwing for a null source. The flags pass straight through:
        /// autoLoadData defaults to true and hideThumbnail to false.
        /// </summary>
        public DataSourceInfoViewModel NewDataSourceInfoViewModel(ISerDataSource serDataSource, bool autoLoadData = true, bool hideThumbnail = false)
        {
            if (serDataSource == null)
            {
                return null;
            }

            // Each view model gets its own helper instance; none is shared between panels.
            LaunchAssociatedVideoHelper launchAssociatedVideoHelper = this.NewLaunchAssociatedVideoHelper();

            return new DataSourceInfoViewModel(
                    serDataSource,
                    this._workspaceManager,
                    this._loginManager,
                    this._dispatcher,
                    this._securityManager,
                    this._dranetiaToolsManager,
                    this._schedulerFactory,
                    this._messenger,
                    this._linkedPtzManager,
                    launchAssociatedVideoHelper,
                    autoLoadData,
                    hideThumbnail);
        }

        private LaunchAssociatedVideoHelper NewLaunchAssociatedVideoHelper()
        {
            return new LaunchAssociatedVideoHelper(this._workspaceManager, this._windowComponent, this._tabLayoutManager, this._navigationManager);
        }
    }
}
