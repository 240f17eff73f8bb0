/*
 * Builds the UI's view models and the supporting objects they need from one set of services
 * injected into the constructor. Each create method either calls a view model's constructor with
 * just the services it uses or first assembles a fresh environment object, investigation or
 * monitor wall, that bundles a larger set. Tab view models also get a ViewModelContext whose named
 * parameters carry the tab, its definition and the playback state. Monitor wall and TrafficXpert
 * creation fall back to a new SerTab of the right type when given none, and the global window
 * manager is only resolved once a create method first needs it.
 */
using Dranetia.Phoenix.Interfaces.Monitor;
using System;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.PluginHost.Host;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Alerts;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Monitors;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Prime;
using Dranetia.Phoenix.UI.Prime.Salvo.SavedViews;
using Dranetia.Phoenix.UI.Prime.ScreenArranger;
using Dranetia.Phoenix.UI.Prime.User;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.CollabTab;
using Dranetia.Phoenix.UI.Tab.Investigation;
using Dranetia.Phoenix.UI.Tab.MonitorWallTab;
using Dranetia.Phoenix.UI.Tab.Navigation;
using Dranetia.Phoenix.UI.Tab.SyncPlayback;
using Dranetia.Phoenix.UI.Tab.TabMode;
using Dranetia.Phoenix.UI.Tab.TrafficXpertTab;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Keyboard;
using Dranetia.Phoenix.UI.Util.Shutdown;
using Dranetia.Phoenix.UI.Util.WindowManager;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources.Custom;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Exports;

namespace Dranetia.Phoenix.UI.ViewModel
{
    /// <summary>
    /// Factory used to create view models
    /// </summary>
    public class ViewModelFactory : IViewModelFactory
    {
        /// <summary>
        /// Used by most create paths: both save-as windows, the workspace edit window, the
        /// investigation environment and NewTabDefinitionModel.
        /// </summary>
        private readonly IKeyboardShortcutManager _keyboardManagerShortcut;
        private readonly IWorkspaceManager _workspaceManager;
        /// <summary>
        /// Lazy, so the window manager is only resolved on the first call that reads Value; later
        /// calls reuse that same instance, as Lazy&lt;T&gt; guarantees.
        /// </summary>
        private readonly Lazy<IGlobalWindowManager> _globalWindowManagerProvider;
        private readonly ISecurityManager _securityManager;
        private readonly ICollabTabManager _collabTabManager;
        private readonly ITabLayoutManager _layoutManager;
        private readonly IPrimeDockManager _primeDockManager;
        private readonly IShutdownManager _shutdownManager;
        private readonly IPlaybackManagerFactory _playbackManagerFactory;
        private readonly ICellSwapManager _cellSwapManager;
        private readonly IBookmarkManager _bookmarkManager;
        private readonly ISavedViewManager _savedViewManager;
        private readonly ITooltipManager _tooltipManager;
        /// <summary>
        /// A second keyboard shortcut manager from its own constructor parameter; only the
        /// TrafficXpert tab definition built in CreateTrafficXpertTabViewModel(ISerTab) uses this
        /// one.
        /// </summary>
        private readonly IKeyboardShortcutManager _keyboardShortcutManager;
        private readonly GalaSoft.MvvmLight.Messaging.IMessenger _messenger;
        private readonly IPluginFactory _pluginFactory;
        private readonly INavigationManager _navigationManager;
        private readonly IMonitorManager _monitorManager;
        private readonly IClipManager _clipManager;
        private readonly ILoginManager _loginManager;
        private readonly ISendToHelper _sendToHelper;
        private readonly IPluginFinder _pluginFinder;
        private readonly IDispatcher _dispatcher;
        private readonly ISchedulerFactory _schedulerFactory;
        private readonly ICustomUiComponent _customUiComponent;
        private readonly IAlertsManager _alertsManager;
        private readonly IMonitorWallManager _monitorWallManager;
        private readonly IRemoteMonitorService _remoteMonitorService;
        private readonly ILocalMonitorService _localMonitorService;
        private readonly NodaTime.IClock _clock;
        private readonly IModalDialogService _modalDialogService;

        #region Constructor

        /// <summary>
        /// Every dependency is stored exactly as given, with no null checks, so a missing service
        /// only shows up once a create method passes it on or calls into it.
        /// </summary>
        public ViewModelFactory(
                IKeyboardShortcutManager keyboardManagerShortcut,
                IWorkspaceManager workspaceManager,
                Lazy<IGlobalWindowManager> globalWindowManagerProvider,
                ISecurityManager securityManager,
                ICollabTabManager collabTabManager,
                ITabLayoutManager layoutManager,
                IPrimeDockManager primeDockManager,
                IShutdownManager shutdownManager,
                IPlaybackManagerFactory playbackManagerFactory,
                ICellSwapManager cellSwapManager,
                IBookmarkManager bookmarkManager,
                ISavedViewManager savedViewManager,
                ITooltipManager tooltipManager,
                IKeyboardShortcutManager keyboardshortcutManager,
                GalaSoft.MvvmLight.Messaging.IMessenger messenger,
                IPluginFactory pluginFactory,
                INavigationManager navigationManager,
                IMonitorManager monitorManager,
                IClipManager clipManager,
                ILoginManager loginManager,
                ISendToHelper sendToHelper,
                IPluginFinder pluginFinder,
                IDispatcher dispatcher,
                ISchedulerFactory schedulerFactory,
                ICustomUiComponent customUiComponent,
                IAlertsManager alertsManager,
                IMonitorWallManager monitorWallManager,
                IRemoteMonitorService remoteMonitorService,
                ILocalMonitorService localMonitorService,
                NodaTime.IClock clock,
                IModalDialogService modalDialogService)
        {
            _keyboardManagerShortcut = keyboardManagerShortcut;
            _workspaceManager = workspaceManager;
            _globalWindowManagerProvider = globalWindowManagerProvider;
            _securityManager = securityManager;
            _collabTabManager = collabTabManager;
            _layoutManager = layoutManager;
            _primeDockManager = primeDockManager;
            _shutdownManager = shutdownManager;
            _playbackManagerFactory = playbackManagerFactory;
            _cellSwapManager = cellSwapManager;
            _bookmarkManager = bookmarkManager;
            _savedViewManager = savedViewManager;
            _tooltipManager = tooltipManager;
            _keyboardShortcutManager = keyboardshortcutManager;
            _messenger = messenger;
            _pluginFactory = pluginFactory;
            _navigationManager = navigationManager;
            _monitorManager = monitorManager;
            _clipManager = clipManager;
            _loginManager = loginManager;
            _sendToHelper = sendToHelper;
            _pluginFinder = pluginFinder;
            _dispatcher = dispatcher;
            _schedulerFactory = schedulerFactory;
            _customUiComponent = customUiComponent;
            _alertsManager = alertsManager;
            _monitorWallManager = monitorWallManager;
            _remoteMonitorService = remoteMonitorService;
            _localMonitorService = localMonitorService;
            _clock = clock;
            _modalDialogService = modalDialogService;
        }

        #endregion

        #region Save As Window

        /// <summary>
        /// Creates the <see cref="TabSaveAsWindowViewModel"/> for the save or save as requirement for the provided tab definition.
        /// </summary>
        /// <param name="tabDefinition"></param>
        /// <returns></returns>
        public TabSaveAsWindowViewModel CreateTabSaveAsWindowViewModel(TabDefinitionModel tabDefinition)
        {
            // Reading Value here is what first resolves the lazy window manager if no earlier
            // create call has done so.
            return new TabSaveAsWindowViewModel(tabDefinition,
                                                _keyboardManagerShortcut,
                                                _workspaceManager,
                                                _globalWindowManagerProvider.Value,
                                                _securityManager,
                                                _collabTabManager);
        }

        #endregion

        #region Save As Workspace Window

        /// <summary>
        /// Creates the <see cref="WorkspaceEditWindowViewModel"/> for the save as requirement for the provided workspace definition.
        /// </summary>
        /// <param name="workspaceDefinition"></param>
        /// <returns></returns>
        public WorkspaceEditWindowViewModel CreateWorkspaceEditWindowViewModel(WorkspaceDefinitionModel workspaceDefinition)
        {
            return new WorkspaceEditWindowViewModel(workspaceDefinition,
                                                _keyboardManagerShortcut,
                                                _workspaceManager,
                                                _securityManager,
                                                _globalWindowManagerProvider.Value);
        }

        /// <summary>
        /// Creates the <see cref="TabSaveAsWindowViewModel"/> for the save or save as requirement for the provided tab view model.
        /// </summary>
        /// <param name="tabViewModel"></param>
        /// <returns></returns>
        public TabSaveAsWindowViewModel CreateTabSaveAsWindowViewModel(TabViewModel tabViewModel)
        {
            return new TabSaveAsWindowViewModel(tabViewModel, 
                                                _keyboardManagerShortcut, 
                                                _workspaceManager, 
                                                _globalWindowManagerProvider.Value,
                                                _securityManager,
                                                _collabTabManager);
        }

        /// <summary>
        /// Creates the retrim tab view model.
        /// Retrim doesn't use a normal TabViewModel cos it takes in an export
        /// as part of the constructor. Normal tab view models are created by passing
        /// an ISerTab and a TabDefinitionModel to the CreateTabViewModel method.
        /// </summary>
        /// <param name="exportViewModel">The export view model used to create the Retrim Tab.</param>
        /// <param name="dispatcher">The dispatcher.</param>
        /// <returns></returns>
        public RetrimTabViewModel CreateRetrimTabViewModel(ExportViewModel exportViewModel, IDispatcher dispatcher)
        {
            // Need to create a default TabDefinition to prevent things from blowing up, but we know the ISerTab passed in 
            // should be ok since this is the constructor which our tabItemViewModel uses in normal circumstances also.
            ISerTab serTab = _workspaceManager.CreateTab(_layoutManager.OneUpLayout);
            // The retrim tab is run as an investigation tab over the clip's saved range: start and
            // current time both get SavedStart, so playback position begins at the start of the
            // range, and end gets SavedEnd.
            serTab.TabType = TabType.Investigation;
            serTab.InvestigationStartTime = exportViewModel.RetrimClip.SavedStart;
            serTab.InvestigationCurrentTime = exportViewModel.RetrimClip.SavedStart;
            serTab.InvestigationEndTime = exportViewModel.RetrimClip.SavedEnd;

            // The retrim view model gets a newly built investigation environment rather than a
            // shared one, exactly like normal investigation tabs.
            return new RetrimTabViewModel(serTab, 
                                          exportViewModel,
                                          CreateInvestigationTabEnvironment());
        }

        #endregion


        #region ViewModel creation

        /// <summary>
        /// Each call builds a new environment with the investigation services. It passes this
        /// factory along too, so whatever holds the environment can create further view models
        /// through it.
        /// </summary>
        private InvestigationTabEnvironment CreateInvestigationTabEnvironment()
        {
            return new InvestigationTabEnvironment(
                _shutdownManager,
                _messenger,
                _globalWindowManagerProvider.Value,
                _loginManager,
                _workspaceManager,
                _layoutManager,
                _playbackManagerFactory,
                _cellSwapManager,
                _savedViewManager,
                _tooltipManager,
                _securityManager,
                _collabTabManager,
                _keyboardManagerShortcut,
                this,
                _pluginFactory,
                _pluginFinder,
                _navigationManager,
                _monitorManager,
                _dispatcher,
                _sendToHelper,
                _clipManager,
                _bookmarkManager,
                _modalDialogService,
                _customUiComponent);
        }

        /// <summary>
        /// The monitor wall environment differs from the investigation one: it carries the monitor
        /// wall manager, remote and local monitor services, scheduler factory and clock. It has no
        /// playback, bookmark, clip or plugin services.
        /// </summary>
        private MonitorWallTabEnvironment CreateMonitorWallTabEnvironment()
        {
            return new MonitorWallTabEnvironment(
                _shutdownManager,
                _messenger,
                _globalWindowManagerProvider.Value,
                _loginManager,
                _monitorWallManager,
                _layoutManager,
                _remoteMonitorService,
                _localMonitorService,
                _workspaceManager,
                _navigationManager,
                _securityManager,
                _schedulerFactory,
                _clock,
                _dispatcher);
        }


        #endregion

        #region Create ViewModel

        /// <summary>
        /// Static, so callers can build a context without a factory instance. Only non-null
        /// arguments become parameters; for example, CreateViewModelContext(null, definition)
        /// yields a context holding just "tabDefinition", and calling it with no arguments returns
        /// an empty context.
        /// </summary>
        public static ViewModelContext CreateViewModelContext(
            ISerTab serTab = null,
            TabDefinitionModel tabDefinition = null,
            ISerPlaybackState playbackState = null)
        {
            var context = new ViewModelContext();

            if (serTab != null)
            {
                // The parameter names are fixed string literals, so anything reading them back
                // from the context has to use the same spelling.
                context.AddOrSetParam("serTab", serTab);
            }
            if (tabDefinition != null)
            {
                context.AddOrSetParam("tabDefinition", tabDefinition);
            }
            if (playbackState != null)
            {
                context.AddOrSetParam("playbackState", playbackState);
            }

            return context;
        }

        public TabViewModel CreateTabViewModel(ISerTab serTab)
        {
            // The tab is described only by its ISerTab, so the context holds just "serTab". The
            // third constructor argument is null here.
            return new TabViewModel(CreateViewModelContext(serTab),
                                     CreateInvestigationTabEnvironment(),
                                     null);
        }

        /// <summary>
        /// Create TabMode object based on TabModeModel type
        /// </summary>
        /// <param name="tabMode"></param>
        /// <param name="parentTabViewModel"></param>
        /// <returns></returns>
        public TabModeViewModel CreateTabModeViewModel(TabModeModel tabMode, TabViewModel parentTabViewModel)
        {
            // The type checks run in order and the first match wins. If one mode model type
            // derived from another, the earlier check would claim it, so the alarm sequence check
            // deliberately sits before the plain sequence check.
            if (tabMode is CollabTabModeModel)
            {
                return new CollabTabModeViewModel(_securityManager, _schedulerFactory, tabMode as CollabTabModeModel, parentTabViewModel);
            }

            if(tabMode is InvestigationTabModeModel)
            {
                return new InvestigationTabModeViewModel(_securityManager, _schedulerFactory, tabMode as InvestigationTabModeModel, parentTabViewModel);
            }

            if(tabMode is TrafficXpertTabModeModel)
            {
                return new TrafficXpertTabModeViewModel(_securityManager, _schedulerFactory, tabMode as TrafficXpertTabModeModel, parentTabViewModel);
            }

            if (tabMode is NormalTabModeModel)
            {
                return new NormalTabModeViewModel(_securityManager, _schedulerFactory, tabMode as NormalTabModeModel, parentTabViewModel);
            }

            if(tabMode is AlarmSequenceTabModeModel) 
            {
                var atm = tabMode as AlarmSequenceTabModeModel;
                // Alarm sequence mode needs more than the other modes: the custom UI component,
                // the alerts manager and a new AlarmCellSequencer built from the same model and
                // scheduler factory.
                return new AlarmSequenceTabModeViewModel(_securityManager, _schedulerFactory, atm, parentTabViewModel, _customUiComponent, new AlarmCellSequencer(atm, _schedulerFactory), _alertsManager);
            }

            if (tabMode is SequenceTabModeModel)
            {
                var stm = tabMode as SequenceTabModeModel;
                // Each call creates its own CellSequencer over the given model, so sequencers are
                // never shared between mode view models.
                return new SequenceTabModeViewModel(_securityManager, _schedulerFactory, stm, parentTabViewModel, new CellSequencer(stm, _schedulerFactory));
            }

            // Reached when tabMode is null (every is-check is false for null) or of a type not
            // listed above; callers must handle a null result.
            return null;
        }

        public TabViewModel CreateTabViewModel(TabDefinitionModel tabDefinition, ISerPlaybackState playbackState)
        {
            // The counterpart of the ISerTab overload: the context carries "tabDefinition" and,
            // when given, "playbackState", but no "serTab".
            return new TabViewModel(CreateViewModelContext(null, tabDefinition, playbackState),
                                     CreateInvestigationTabEnvironment(),
                                     null);
        }

        public TabDefinitionModel NewTabDefinitionModel(ISerTab serTab,
                                                         ISerCellGridDefinition cellLayout,
                                                         ISerUser user)
        {
            // Uses the first keyboard shortcut manager field; the TrafficXpert path builds its
            // definition directly with the second one instead of calling this method.
            return new TabDefinitionModel(serTab,
                                          cellLayout,
                                          user,
                                          _securityManager,
                                          _workspaceManager,
                                          _keyboardManagerShortcut,
                                          _loginManager);
        }

        public MonitorWallTabViewModel CreateMonitorWallTabViewModel(ISerTab serTab)
        {
            // The view model is constructed before its TabDefinition exists; the definition is
            // only assigned below, once the tab has been resolved.
            var vm = new MonitorWallTabViewModel(CreateMonitorWallTabEnvironment());

            //
            //  Simplest way to provide a default and first tab model
            //  is to fallback here if the serTab is null. This let's
            //  us start off with a default view.
            //
            if (serTab == null)
            {
                // A missing tab becomes a new SerTab with only TabType set to MonitorWall, giving
                // a default first tab instead of failing.
                serTab = new SerTab
                {
                    TabType = TabType.MonitorWall,
                };
            }

            // No cell layout is passed for monitor wall tabs. The user comes from the security
            // manager, unlike the TrafficXpert path, which takes the workspace manager's current
            // user.
            vm.TabDefinition = NewTabDefinitionModel(serTab,
                                                     null, // cellLayout
                                                     _securityManager.SerUser);

            return vm;
        }

        public MonitorWallTabViewModel CreateMonitorWallTabViewModel(TabDefinitionModel tabDefinition)
        {
            // The object initializer assigns TabDefinition after the constructor has run, and the
            // definition is passed through without a null check.
            return new MonitorWallTabViewModel(CreateMonitorWallTabEnvironment())
                   { TabDefinition = tabDefinition };
        }
        #endregion

        #region Logs Download Window

        public LogsDownloadWindowViewModel CreateDownloadLogsDialogViewModel(LogToSupportHelper logToSupportHelper)
        {
            // A missing configuration model counts as single-site: the null-conditional yields
            // null, and ?? turns that into false.
            var useMultipleSites = _loginManager.ConfigurationModel?.UseMultipleSites ?? false;
            // The dialog's scheduler is the UI scheduler from the factory.
            var scheduler = _schedulerFactory.GetUIScheduler();
            return new LogsDownloadWindowViewModel(_globalWindowManagerProvider.Value, logToSupportHelper, _securityManager, useMultipleSites, scheduler, _modalDialogService);
        }
        #endregion

        #region TrafficXpert Support

        public TrafficXpertTabViewModel CreateTrafficXpertTabViewModel(ISerTab serTab)
        {
            // As with monitor wall tabs, a null tab falls back to a new SerTab, here of type
            // TrafficXpert.
            if (serTab == null)
            {
                serTab = new SerTab
                {
                    TabType = TabType.TrafficXpert,
                };
            }

            // The layout is looked up by converting the tab's CurrentLayoutId into a layout type
            // string, so a fallback tab uses whatever layout id a fresh SerTab holds.
            var cellLayout = _layoutManager.GetLayout(serTab.CurrentLayoutId.ToLayoutTypeString());

            // The definition is built here rather than through NewTabDefinitionModel, because it
            // needs the resolved layout, the workspace manager's current user and the second
            // keyboard shortcut manager.
            var tabDefinition = new TabDefinitionModel(serTab, cellLayout, _workspaceManager.CurrentUser, _securityManager, _workspaceManager, _keyboardShortcutManager, _loginManager);

            return CreateTrafficXpertTabViewModel(tabDefinition);
        }

        public TrafficXpertTabViewModel CreateTrafficXpertTabViewModel(TabDefinitionModel tabDefinition)
        {
            // The same definition goes in twice: once inside the context under "tabDefinition",
            // and once as the third constructor argument, which the plain TabViewModel paths leave
            // null.
            return new TrafficXpertTabViewModel(CreateViewModelContext(null, tabDefinition), CreateInvestigationTabEnvironment(), tabDefinition);
        }
        #endregion

        #region Site synchronization

        public SharedConfigurationWarningsViewModel CreateSharedConfigurationWarningsViewModel(LoadSharedConfigResult loadResult, bool cacheFilesExist)
        {
            // Carries the login manager, the shared configuration load result and whether cache
            // files exist.
            return new SharedConfigurationWarningsViewModel(_loginManager, loadResult, cacheFilesExist);
        }

        public SharedConfigurationWarningsViewModel CreateSharedConfigurationWarningsViewModel()
        {
            // Parameterless variant: nothing from this factory is passed, not even the login
            // manager.
            return new SharedConfigurationWarningsViewModel();
        }

        #endregion
    }
}
