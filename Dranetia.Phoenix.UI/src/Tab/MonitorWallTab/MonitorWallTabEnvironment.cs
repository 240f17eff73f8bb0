/*
 * Gathers the services a monitor wall tab view model draws on into one object built once and
 * handed over whole. The constructor takes fourteen services, passes the six shared by every tab
 * to the TabEnvironment base and keeps the other eight as read-only properties, so consumers read
 * them without further lookup.
 */
using GalaSoft.MvvmLight.Messaging;
using NodaTime;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Interfaces.Monitor;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Monitors;
using Dranetia.Phoenix.UI.Tab.Navigation;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Shutdown;

namespace Dranetia.Phoenix.UI.Tab.MonitorWallTab
{
    /// <summary>
    /// Envrionment needed by the MonitorWallTabViewModel
    /// </summary>
    public class MonitorWallTabEnvironment : TabEnvironment
    {
        /// <summary>
        /// workspaceManager goes to the base along with the shell, messaging, login and layout
        /// services, not to a property here, so it is reached through whatever TabEnvironment
        /// exposes.
        /// </summary>
        public MonitorWallTabEnvironment(IShutdownManager shutdownManager,
            IMessenger messenger, IGlobalWindowManager globalWindowManager,
            ILoginManager loginManager, IMonitorWallManager monitorWallManager,
            ITabLayoutManager tabLayoutManager, IRemoteMonitorService remoteMonitorService,
            ILocalMonitorService localMonitorService, IWorkspaceManager workspaceManager,
            INavigationManager navigationManager, ISecurityManager securityManager,
            ISchedulerFactory schedulerFactory, IClock clock, IDispatcher dispatcher) 
            : base(shutdownManager, messenger, globalWindowManager, loginManager, tabLayoutManager, workspaceManager) 
        {
            // The eight properties are get-only and set just here, so they cannot change for the
            // lifetime of the environment.
            MonitorWallManager = monitorWallManager;
            RemoteMonitorService = remoteMonitorService;
            LocalMonitorService = localMonitorService;
            NavigationManager = navigationManager;
            SecurityManager = securityManager;
            SchedulerFactory = schedulerFactory;
            Clock = clock;
            Dispatcher = dispatcher;
        }
        
        /// <summary>
        /// Either service used for monitors, local or remote, can be picked by the view model
        /// without knowing how it was built.
        /// </summary>
        public IMonitorWallManager MonitorWallManager { get; }
        public IRemoteMonitorService RemoteMonitorService { get; }
        public ILocalMonitorService LocalMonitorService { get; }
        public INavigationManager NavigationManager { get; }
        public ISecurityManager SecurityManager { get; }
        public ISchedulerFactory SchedulerFactory { get; }
        public IClock Clock { get; }
        public IDispatcher Dispatcher { get; }
    }
}
