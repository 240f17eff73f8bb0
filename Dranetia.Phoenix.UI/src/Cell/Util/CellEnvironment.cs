using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Interfaces;
using Dranetia.Phoenix.Shared;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Monitors;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Tab.Navigation;
using Dranetia.Phoenix.UI.Tab.SyncPlayback;
using Dranetia.Phoenix.UI.Tucson.Controls;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Serenity.Interfaces;
using Dranetia.Phoenix.UI.Tucson.Core;

namespace Dranetia.Phoenix.UI.Cell.Util
{

    /// <summary>
    /// Provides the tools that a video cell should need to do it's job...See VideoCellEnvironment.  But also see Unity.config
    /// </summary>
    public class CellEnvironment
    {

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="playbackManagerFactory">The playback manager factory.</param>
        /// <param name="workspaceManager">The Workspace controller</param>
        /// <param name="loginManager">The login session object</param>
        /// <param name="bookmarkManager">The bookmark manager</param>
        /// <param name="securityManager">The security manager.</param>
        /// <param name="globalWindowManager">The global window manager.</param>
        /// <param name="navigationManager">The navigation manager.</param>
        /// <param name="dispatcher">The dispatcher.</param>
        /// <param name="monitorManager">The monitor manager.</param>
        public CellEnvironment(IPlaybackManagerFactory playbackManagerFactory, IWorkspaceManager workspaceManager, ILoginManager loginManager, IBookmarkManager bookmarkManager, ISecurityManager securityManager, IGlobalWindowManager globalWindowManager, INavigationManager navigationManager, IDispatcher dispatcher, IMonitorManager monitorManager)
        {
            // Only stores the given references. No argument is checked for null, so a null service
            // surfaces later, where it is used.
            WorkspaceManager = workspaceManager;
            PlaybackManagerFactory = playbackManagerFactory;
            BookmarkManager = bookmarkManager;
            SecurityManager = securityManager;
            LoginManager = loginManager;
            Dispatcher = dispatcher;
            GlobalWindowManager = globalWindowManager;
            NavigationManager = navigationManager;
            MonitorManager = monitorManager;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the workspace manager.  The workspace manager controls the selection of cells, which is used in part in cell layout control.
        /// </summary>
        public IWorkspaceManager WorkspaceManager { get; }

        /// <summary>
        /// Gets the playback manager factory.
        /// </summary>
        public IPlaybackManagerFactory PlaybackManagerFactory { get; }

        /// <summary>
        /// Gets the <see cref="IBookmarkManager"/> instance.
        /// </summary>
        public IBookmarkManager BookmarkManager { get; }

        /// <summary>
        /// Gets the security manager.
        /// </summary>
        public ISecurityManager SecurityManager { get; }

        /// <summary>
        /// Gets the LoginManager
        /// </summary>
        public ILoginManager LoginManager { get; }

        /// <summary>
        /// Gets the dispatcher.  This is used for dispatching actions to the UI thread (which is generally owned by the 
        /// UI tab/plugin that hosts the video cell).
        /// </summary>
        public IDispatcher Dispatcher { get; }

        /// <summary>
        /// Gets the global window manager.
        /// </summary>
        public IGlobalWindowManager GlobalWindowManager { get; }

        /// <summary>
        /// Gets the navigation manager.
        /// </summary>
        public INavigationManager NavigationManager { get; }

        public IMonitorManager MonitorManager { get; }

        #endregion
    }
}
