/*
 * Fills a Unity container with the UI application's services when the host calls RegisterTypes
 * through IModule. Most mappings use ContainerControlledLifetimeManager, so the container builds
 * one shared instance on first resolve and returns it afterwards. Mappings without a lifetime
 * manager produce a new instance on every resolve. Plain RegisterType calls only record a mapping.
 * The Resolve calls inside the method build objects at once, from whatever mappings have been
 * recorded up to that point. The method also replaces MVVM Light's static default messenger, so
 * static and injected messaging use one ThreadSafeMessenger.
 */
using GalaSoft.MvvmLight.Messaging;
using NodaTime;
using Dranetia.Phoenix.Common.Infrastructure;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.Common.Windows.Registry;
using Dranetia.Phoenix.Communication.Client;
using Dranetia.Phoenix.Interfaces.Log;
using Dranetia.Phoenix.Interfaces.Monitor;
using Dranetia.Phoenix.Interfaces.Windows;
using Dranetia.Phoenix.PluginHost.Host;
using Dranetia.Phoenix.PluginHost.Host.Core.Discovery;
using Dranetia.Phoenix.Shared.EventViewer.Data;
using Dranetia.Phoenix.Shared.EventViewer.Services;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Alerts;
using Dranetia.Phoenix.UI.ClientPush;
using Dranetia.Phoenix.UI.Cell.Helpers;
using Dranetia.Phoenix.UI.Cell.Plugin;
using Dranetia.Phoenix.UI.Cell.Ptz.Digital;
using Dranetia.Phoenix.UI.Cell.Ptz.LinkedPtz;
using Dranetia.Phoenix.UI.Core.Components.TimelineControl;
using Dranetia.Phoenix.UI.Events;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Login.Services;
using Dranetia.Phoenix.UI.Login.WindowsPerformanceSettings;
using Dranetia.Phoenix.UI.Monitors;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Prime;
using Dranetia.Phoenix.UI.Prime.MapList;
using Dranetia.Phoenix.UI.Prime.PluginsList;
using Dranetia.Phoenix.UI.Prime.Salvo;
using Dranetia.Phoenix.UI.Prime.Salvo.SavedViews;
using Dranetia.Phoenix.UI.Prime.SourceList.FolderView;
using Dranetia.Phoenix.UI.Services.Registry;
using Dranetia.Phoenix.UI.Services.SSO;
using Dranetia.Phoenix.UI.Services.UserConfiguration;
using Dranetia.Phoenix.UI.Services.LicenseChecker;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.CollabTab;
using Dranetia.Phoenix.UI.Tab.Navigation;
using Dranetia.Phoenix.UI.Tab.SyncPlayback;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Connection;
using Dranetia.Phoenix.UI.Util.DragDrop;
using Dranetia.Phoenix.UI.Util.Keyboard;
using Dranetia.Phoenix.UI.Util.Messages;
using Dranetia.Phoenix.UI.Util.Shutdown;
using Dranetia.Phoenix.UI.Util.WindowManager;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Transport;
using Dranetia.Serenity.Resources.Transport;
using Dranetia.Serenity.Transport;
using Dranetia.Serenity.Utils;
using Dranetia.Phoenix.Services.Video;
using Dranetia.Phoenix.UI.Exports;
using System.Windows;
using System;
using Dranetia.Phoenix.Common.Audio;
using Dranetia.Phoenix.Common.Networking;
using Dranetia.Phoenix.Common.Serialization;
using Dranetia.Phoenix.Common.Disk;
using Unity;
using Unity.Injection;
using Unity.Lifetime;

namespace Dranetia.Phoenix.UI.Modules
{
    /// <summary>
    /// Holds no state of its own. All of its effect is the set of mappings and instances
    /// RegisterTypes leaves in the supplied container.
    /// </summary>
    public class ServicesModule : IModule
    {
        /// <summary>
        /// Runs once against the given container. It reads System.Windows.Application.Current and
        /// resolves several objects eagerly, so the WPF application must already exist and the
        /// order of the eager steps below matters.
        /// </summary>
        public void RegisterTypes(IUnityContainer container)
        {
            // Transient mapping: each resolve of IPlaybackManager builds a new
            // SingleCellPlaybackManager. This differs from the single shared
            // IPlaybackManagerFactory registered further down.
            container.RegisterType<IPlaybackManager, SingleCellPlaybackManager>();
            container.RegisterType<ITucsonManager, TucsonManager>();
            container.RegisterType<IHelpFileLocations, HelpFileLocations>();
            container.RegisterType<IHelpHelper, HelpHelper>();
            container.RegisterType<ISendToHelper, SendToHelper>();
            container.RegisterType<ILogger, Common.Logging.Logger>(new ContainerControlledLifetimeManager());///单例
            // Only one PluginDiscoveryService exists per container. The same holds for
            // AvailablePluginList on the next line, so every consumer of either sees the same
            // object.
            container.RegisterType<IPluginDiscoveryService, PluginDiscoveryService>(new ContainerControlledLifetimeManager());
            container.RegisterType<IPluginCredentialContainer, PluginCredentialContainer>();
            // A concrete class registered with a lifetime manager becomes shared. Without this
            // entry, Unity would build a fresh AvailablePluginList for each resolve of the
            // concrete type. The same holds for the other concrete singletons below.
            container.RegisterType<AvailablePluginList>(new ContainerControlledLifetimeManager());
            container.RegisterType<ISerClientFactory, SerClientFactory>();
            container.RegisterType<ISerenitySerializer, SerenitySerializer>();
            // SystemClock.Instance is NodaTime's clock backed by the system time. Registering that
            // existing object means every IClock consumer gets it, including the messenger built
            // further down.
            container.RegisterInstance(typeof(IClock), SystemClock.Instance, new ContainerControlledLifetimeManager());
            container.RegisterType<ISchedulerFactory, SchedulerFactory>(new ContainerControlledLifetimeManager());
            container.RegisterType<ITopWindowKeyUpDownHelper, TopWindowKeyUpDownHelper>();
            container.RegisterType<IVncConfigurationManager, VncConfigurationManager>();
            container.RegisterType<IHttpClientFactory, HttpClientFactory>();
            // NtpHelper is mapped twice. Resolving INtpClient here builds a fresh NtpHelper each
            // time, while INtpHelper below returns one shared NtpHelper, so the two interfaces
            // never reach the same object.
            container.RegisterType<INtpClient, NtpHelper>();
            container.RegisterType<ICellDataSourceHelper, CellDataSourceHelper>();
            container.RegisterType<LogToSupportHelper, LogToSupportHelper>();
            container.RegisterType<IDecoderLogsForSupport, DecoderLogsForSupport>();
            // Listing the parameter types makes Unity pick the constructor taking IRegistryUtils
            // and the maintenance service client factory, and both are resolved when a manager is
            // built. IRegistryUtils is mapped a few lines later, which is fine because nothing is
            // resolved here. The manager itself is transient.
            container.RegisterType<WindowsPerformanceSettingsManager>(new InjectionConstructor(typeof(IRegistryUtils), typeof(IServiceClientFactory<global::Communication.Services.IMaintenanceService>)));
            container.RegisterType<IFileSerializer, FileSerializer>();
            container.RegisterType<IMediaPlayer, MediaPlayerWrapper>();
            // One RegistryUtils serves every consumer. This includes the constructors of
            // WindowsPerformanceSettingsManager and VersionInformationProvider, which name
            // IRegistryUtils explicitly.
            container.RegisterType<IRegistryUtils, RegistryUtils>(new ContainerControlledLifetimeManager());
            container.RegisterType<INtpHelper, NtpHelper>(new ContainerControlledLifetimeManager());
            container.RegisterType<IPrimeDockManager, PrimeDockManager>(new ContainerControlledLifetimeManager());
            container.RegisterType<IGlobalWindowManager, GlobalWindowManager>(new ContainerControlledLifetimeManager());
            container.RegisterType<ISerenityConnectionStore, SerenityConnectionStore>(new ContainerControlledLifetimeManager());
            container.RegisterType<ISerRepository, SerRepository>(new ContainerControlledLifetimeManager());
            container.RegisterType<ISecurityManager, SecurityManager>(new ContainerControlledLifetimeManager());
            container.RegisterType<IViewManager, ViewManager>(new ContainerControlledLifetimeManager());
            //===========================
            // NOTE Order of registration is important.  ViewManager needs to be registered BEFORE its dependencies else it gets injected with a new instance of those deps.
            container.RegisterType<IWorkspaceManager, WorkspaceManager>(new ContainerControlledLifetimeManager());
            container.RegisterType<ILoginManager, LoginManager>(new ContainerControlledLifetimeManager());
            container.RegisterType<IConfigurationProvider, ConfigurationProvider>(new ContainerControlledLifetimeManager());
            //===========================
            container.RegisterType<IPluginFactory, PluginFactory>(new ContainerControlledLifetimeManager());
            //===========================
            container.RegisterType<ITabLayoutManager, TabCustomLayoutManager>(new ContainerControlledLifetimeManager());
            container.RegisterType<IOrchestrator, Orchestrator>(new ContainerControlledLifetimeManager());
            container.RegisterType<IKeyboardShortcutManager, OpsCenterKeyboardShortcutManager>(new ContainerControlledLifetimeManager());
            container.RegisterType<IAlertsManager, AlertsManager>(new ContainerControlledLifetimeManager());
            // The factory is one shared instance, even though IPlaybackManager itself is mapped as
            // transient at the top.
            container.RegisterType<IPlaybackManagerFactory, PlaybackManagerFactory>(new ContainerControlledLifetimeManager());
            container.RegisterType<IShutdownManager, ShutdownManager>(new ContainerControlledLifetimeManager());
            container.RegisterType<IPluginFinder, PluginFinder>(new ContainerControlledLifetimeManager());
            container.RegisterType<SpacemouseProcessDetector>(new ContainerControlledLifetimeManager());
            container.RegisterType<IUserLoginService, UserLoginService>(new ContainerControlledLifetimeManager());
            container.RegisterType<ICellSwapManager, SyncGroupSwapManager>(new ContainerControlledLifetimeManager());
            container.RegisterType<ExportManager>(new ContainerControlledLifetimeManager());
            container.RegisterType<ClipThumbnailManager>(new ContainerControlledLifetimeManager());
            // Wraps the dispatcher of the running WPF Application. Application.Current is read at
            // this moment, so the application object must exist before this method runs.
            container.RegisterInstance<IDispatcher>(new ApplicationDispatcher(System.Windows.Application.Current.Dispatcher));
            container.RegisterType<IWindowDimensionChangeProvider, Dranetia.Phoenix.DataTypes.Windows.WindowDimensionProvider>(new ContainerControlledLifetimeManager());
            container.RegisterType<INavigationManager, NavigationManager>(new ContainerControlledLifetimeManager());
            container.RegisterType<IDranetiaToolsManager, DranetiaToolsManager>(new ContainerControlledLifetimeManager());
            // The constructor receives the shared IRegistryUtils, an IVersionInformationProvider
            // resolved under the name "AssemblyVersion", and the registry key path and value name
            // as literal strings. A registration with that name must be resolvable when this
            // provider is first built, or resolution fails.
            container.RegisterType<IVersionInformationProvider, VersionInformationProvider>(
                new ContainerControlledLifetimeManager(),
                new InjectionConstructor(new ResolvedParameter<IRegistryUtils>(), new ResolvedParameter<IVersionInformationProvider>("AssemblyVersion"),
                    @"SOFTWARE\Dranetia\OpsCenter", "CurrentVersion")
                );
            container.RegisterType<IRemoteMonitorService, RemoteMonitorService>(new ContainerControlledLifetimeManager());
            container.RegisterType<ILocalMonitorService, LocalMonitorService>(new ContainerControlledLifetimeManager());

            // Resolves the dispatcher and clock registered above right away. It then installs the
            // new ThreadSafeMessenger as MVVM Light's static Messenger.Default, so this line must
            // stay after both of those registrations.
            Messenger.OverrideDefault(new ThreadSafeMessenger(container.Resolve<IDispatcher>(), container.Resolve<IClock>()));
            // Registers the messenger just installed, typed as Messenger.Default's IMessenger.
            // Injected consumers and code using the static property therefore reach the same
            // object. Placed above the override, this line would register the previous default
            // instead.
            container.RegisterInstance(Messenger.Default);
            container.RegisterInstance(new MessageLogger(), new ContainerControlledLifetimeManager());

            // Built here with a parameterless constructor, so the container injects nothing into
            // it. The container hands back this one instance for every ISnapshotDisposer request.
            container.RegisterInstance<ISnapshotDisposer>(new SnapshotDisposer(), new ContainerControlledLifetimeManager());

            container.RegisterType<ISavedViewManager, SavedViewManager>(new ContainerControlledLifetimeManager());
            // Each closed generic IServiceClientFactory<T> is its own registration. The
            // maintenance and shared display factories are therefore looked up separately, by
            // their service interface.
            container.RegisterType<IServiceClientFactory<global::Communication.Services.IMaintenanceService>, MaintenanceServiceClientFactory>(new ContainerControlledLifetimeManager());
            container.RegisterType<IServiceClientFactory<global::Communication.Services.ISharedDisplayService>, SharedDisplayServiceClientFactory>(new ContainerControlledLifetimeManager());

            // Like the snapshot disposer, the repository is constructed directly here rather than
            // through container injection.
            container.RegisterInstance<IWorkstationDataRepository>(new WorkstationDataRepository(), new ContainerControlledLifetimeManager());

            container.RegisterType<IDragDropManager, DragDropManager>(new ContainerControlledLifetimeManager());

            container.RegisterType<IBookmarkManager, BookmarkManager>(new ContainerControlledLifetimeManager());
            container.RegisterType<IFileIO, Common.Disk.FileIO>(new ContainerControlledLifetimeManager());

            container.RegisterType<ITooltipManager, TooltipManager>(new ContainerControlledLifetimeManager());


            container.RegisterType<DigitalZoomNotificationManager>(new ContainerControlledLifetimeManager());

            container.RegisterType<ILaunchContentFactory, LaunchContentFactory>(new ContainerControlledLifetimeManager());
            container.RegisterType<IConnectionManager, ConnectionManager>(new ContainerControlledLifetimeManager());

            // CollabTab
            container.RegisterType<ICollabTabManager, CollabTabManager>(new ContainerControlledLifetimeManager());

            container.RegisterType<IClipManager, ClipManager>(new ContainerControlledLifetimeManager());

            container.RegisterType<LaunchReplyWaiter>(new ContainerControlledLifetimeManager());

            container.RegisterType<IClientPushEventPublisher, ClientPushEventPublisher>(new ContainerControlledLifetimeManager());

            container.RegisterType<IMonitorManager, MonitorManager>(new ContainerControlledLifetimeManager());

            container.RegisterType<IConfigurationFileService, ConfigurationFileService>(new ContainerControlledLifetimeManager());
            container.RegisterType<IPluginViewModelFactory, PluginViewModelFactory>(new ContainerControlledLifetimeManager());
            container.RegisterType<IViewModelFactory, ViewModelFactory>(new ContainerControlledLifetimeManager());
            container.RegisterType<IJoystickManager, JoystickManager>(new ContainerControlledLifetimeManager());

            container.RegisterType<IPluginIconManager, PluginIconManager>(new ContainerControlledLifetimeManager());
            // MonitorWallManager's namespace, Tab.MonitorWallTab, has no using directive, hence
            // the relative prefix.
            container.RegisterType<IMonitorWallManager, Tab.MonitorWallTab.MonitorWallManager>(new ContainerControlledLifetimeManager());
            container.RegisterType<Common.Windows.IWindowsVersion, Common.Windows.WindowsVersion>(new ContainerControlledLifetimeManager());

            container.RegisterType<IUserPreferencesProvider, UserPreferencesProvider>(new ContainerControlledLifetimeManager());

            container.RegisterType<ITucsonControllerFactory, TucsonControllerFactory>(new ContainerControlledLifetimeManager());

            container.RegisterType<ITreeViewBuilder, SourceTreeViewBuilder>(new ContainerControlledLifetimeManager());
            container.RegisterType<ITreeViewManager, TreeViewManager>(new ContainerControlledLifetimeManager());
            container.RegisterType<ILinkedPtzManager, LinkedPtzManager>(new ContainerControlledLifetimeManager());
            container.RegisterType<IMemoryManager, Util.IxmeriaMemoryManager>(new ContainerControlledLifetimeManager());
            container.RegisterType<WindowManagerStateInfo>(new ContainerControlledLifetimeManager());

            // From this mapping through IUserSession there is no lifetime manager. Each resolve,
            // including each constructor parameter asking for one of these interfaces, gets its
            // own new instance.
            container.RegisterType<ICommonGlobalWindowManager, CommonGlobalWindowManager>();

            container.RegisterType<IWindowComponent, WindowComponent>();
            container.RegisterType<IConfirmationDialogComponent, ConfirmationDialogComponent>();
            container.RegisterType<IWindowZIndexComponent, WindowZIndexComponent>();
            container.RegisterType<IWindowEventsComponent, WindowEventsComponent>();
            container.RegisterType<IPrimeWindowComponent, PrimeWindowComponent>();
            container.RegisterType<ITabWindowComponent, TabWindowComponent>();
            container.RegisterType<ICustomUiComponent, CustomUiComponent>();
            container.RegisterType<IUserSession, UserSession>();
            // Back to shared instances: one SingleSignOnService per container.
            container.RegisterType<ISingleSignOnService, SingleSignOnService>(new ContainerControlledLifetimeManager());

            container.RegisterType<ILoginTester, LoginTester>(new ContainerControlledLifetimeManager());
            container.RegisterType<IHoverContentPanelViewModelFactory, HoverContentPanelViewModelFactory>(new ContainerControlledLifetimeManager());

            container.RegisterType<IEventViewerDataAdapter, EventViewerDataAdapter>(new ContainerControlledLifetimeManager());
            container.RegisterType<IUserConfigService, UserConfigService>(new ContainerControlledLifetimeManager());

            container.RegisterType<IRegistryService, RegistryService>(new ContainerControlledLifetimeManager());

            container.RegisterType<IGlobalMapList, GlobalMapList>(new ContainerControlledLifetimeManager());
            // Resolves the concrete EventManager now and registers that one object as
            // IEventManager. Because construction happens here, its dependencies must already be
            // mapped above for it to receive the intended shared instances.
            container.RegisterInstance<Events.IEventManager>(container.Resolve<Events.EventManager>(), new ContainerControlledLifetimeManager());

            // Same eager pattern for the license checker: it is built during registration rather
            // than on first use.
            container.RegisterInstance<ILicenseCheckerService>(container.Resolve<LicenseCheckerService>(), new ContainerControlledLifetimeManager());
            // No interface is given, so the resolved SessionDataManager is registered under its
            // concrete type.
            container.RegisterInstance(container.Resolve<SessionDataManager>(), new ContainerControlledLifetimeManager());

            // Resolving IGlobalWindowManager returns its container-wide singleton and builds it
            // now if needed. As a result, IWindowManager and IGlobalWindowManager hand out the
            // same GlobalWindowManager object.
            container.RegisterInstance<IWindowManager>(container.Resolve<IGlobalWindowManager>());

            // Each Lazy waits to call Resolve until its Value is first read, then caches the
            // result. The lambda keeps a reference to the container. Because the targets are
            // singletons, the Lazy and direct injection yield the same object. A consumer taking
            // the Lazy does not force the manager to be built during its own construction.
            container.RegisterInstance(new Lazy<IGlobalWindowManager>(() => container.Resolve<IGlobalWindowManager>()));
            container.RegisterInstance(new Lazy<IWorkspaceManager>(() => container.Resolve<IWorkspaceManager>()));
            container.RegisterInstance(new Lazy<IMonitorManager>(() => container.Resolve<IMonitorManager>()));
            container.RegisterInstance(new Lazy<IPrimeDockManager>(() => container.Resolve<IPrimeDockManager>()));
            container.RegisterInstance(new Lazy<IViewModelFactory>(() => container.Resolve<IViewModelFactory>()));
        }
    }
}
