/*
 * Dependency bundle for map cells: it passes the shared cell services to CellEnvironment and adds
 * alert management and file I/O, which are exposed as read-only properties.
 */
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Alerts;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Monitors;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Tab.Navigation;
using Dranetia.Phoenix.UI.Tab.SyncPlayback;
using Dranetia.Phoenix.UI.Util;

namespace Dranetia.Phoenix.UI.Cell.Util
{
    public class MapCellEnvironment : CellEnvironment
    {
        /// <summary>
        /// The base call takes its arguments in the base constructor's order, which is not this
        /// parameter list's order. Neither added dependency is null-checked, so a null argument is
        /// stored as null.
        /// </summary>
        public MapCellEnvironment(
            IPlaybackManagerFactory playbackManagerFactory,
            IWorkspaceManager workspaceManager,
            ILoginManager loginManager,
            IBookmarkManager bookmarkManager,
            ISecurityManager securityManager,
            IGlobalWindowManager globalWindowManager,
            INavigationManager navigationManager,
            IDispatcher dispatcher,
            IMonitorManager monitorManager,
            IAlertsManager alertsManager,
            IFileIO fileIo) : base(playbackManagerFactory, workspaceManager, loginManager, bookmarkManager, securityManager, globalWindowManager, navigationManager, dispatcher, monitorManager)
        {
            AlertsManager = alertsManager;
            FileIo = fileIo;
        }

        /// <summary>
        /// Get-only, so each value is fixed for the life of the environment.
        /// </summary>
        public IAlertsManager AlertsManager { get; }

        public IFileIO FileIo { get; }
    }
}
