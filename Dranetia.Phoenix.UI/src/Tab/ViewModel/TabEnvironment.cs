using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Shutdown;

namespace Dranetia.Phoenix.UI.Tab.ViewModel
{
    /// <summary>
    /// Holds the shared services used by the tab view models.
    /// </summary>
    public class TabEnvironment
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TabEnvironment" /> class.
        /// </summary>
        /// <param name="shutdownManager">The shutdown manager.</param>
        /// <param name="messenger">The messenger.</param>
        /// <param name="globalWindowManager">Manager for launching global windows.</param>
        /// <param name="loginManager">The login manager.</param>
        /// <param name="tabLayoutManager">Provides information about the current tab layout on the local system.</param>
        /// <param name="workspaceManager">The workspace manager.</param>
        public TabEnvironment(IShutdownManager shutdownManager, IMessenger messenger, IGlobalWindowManager globalWindowManager, Login.ILoginManager loginManager, ITabLayoutManager tabLayoutManager, IWorkspaceManager workspaceManager)
        {
            // The arguments are stored without null checks, so any of these properties can be null
            // if the caller passes null.
            ShutdownManager = shutdownManager;
            Messenger = messenger;
            GlobalWindowManager = globalWindowManager;
            LoginManager = loginManager;
            LayoutManager = tabLayoutManager;
            WorkspaceManager = workspaceManager;
        }

        /// <summary>
        /// Gets the shutdown manager.
        /// </summary>
        /// <value>
        /// The shutdown manager.
        /// </value>
        public IShutdownManager ShutdownManager { get; }

        /// <summary>
        /// Gets messenger.
        /// </summary>
        public IMessenger Messenger { get; }

        /// <summary>
        /// Gets global window manager.
        /// </summary>
        public IGlobalWindowManager GlobalWindowManager { get; }

        /// <summary>
        /// Gets the login manager.
        /// </summary>
        /// <value>
        /// The login manager.
        /// </value>
        public Login.ILoginManager LoginManager { get; }

        /// <summary>
        /// Gets the tab layout manager.
        /// </summary>
        /// <value>
        /// The ITabLayoutManager.
        /// </value>
        public ITabLayoutManager LayoutManager { get; }

        /// <summary>
        /// Gets the workspace manager.
        /// </summary>
        public IWorkspaceManager WorkspaceManager { get; }
    }
}
