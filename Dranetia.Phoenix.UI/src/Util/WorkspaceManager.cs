/*
 * Manages the signed-in user's workspaces, tabs, list filters and the tab windows that show them.
 * LoadAsync drives startup: PopulateUserData fetches the client data object and releases anyone
 * waiting on it, copies its saved filters, builds the definition models, then loads workspaces
 * before tabs. After that, LoadAsync announces the load, starts the stats logger, picks a default
 * workspace and opens it. The constructor subscribes to messenger messages and prepares a
 * shared-display save timer. The tab and workspace definition collections are reached through
 * thread-safe wrappers over the same observable collections.
 */
using Dranetia.Phoenix.Interfaces.User;
using GalaSoft.MvvmLight.Messaging;
using System;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.PluginHost.Host;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Prime;
using Dranetia.Phoenix.UI.Prime.ScreenArranger;
using Dranetia.Phoenix.UI.Prime.SourceList;
using Dranetia.Phoenix.UI.Prime.SourceList.FolderView;
using Dranetia.Phoenix.UI.Properties;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Tab.Navigation;
using Dranetia.Phoenix.UI.Util.Keyboard;
using Dranetia.Phoenix.UI.Util.Shutdown;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Serialization;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.PluginHost;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using Dranetia.Phoenix.UI.Util.Workspace;
using Dranetia.Serenity;
using Dranetia.Serenity.Enums;
using Dranetia.Serenity.Exceptions;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources.Custom;
using Dranetia.Serenity.Utils;
using Unity;

namespace Dranetia.Phoenix.UI.Util
{
    public partial class WorkspaceManager : IWorkspaceManager
    {
        #region Fields

        /// <summary>
        /// Workspace name that marks the per-user default. FindDefaultWorkspaceForCurrentUser
        /// matches it only on workspaces that are not explicitly saved.
        /// </summary>
        private const string DranetiaCurrentWorkspaceName = "Dranetia Current Workspace";
        private const double TabWindowMaxSizeMargin = 100;
        private const int NEW_WINDOW_CASCADE = 3;
        private const int NEW_WINDOW_GAP = 30;
        /// <summary>
        /// File name joined to the common application data folder. In shared display mode the
        /// default workspace is read from this file.
        /// </summary>
        private const string SHARED_DISPLAY_DATA_FILE = "SharedDisplayData.json";

        private readonly bool _disableLicensingExpirationWarnings = true;
        private readonly TabWorkspaceHelper _tabWorkspaceHelper = new TabWorkspaceHelper();
        private ISerUser _serUser;
        private ISerClientDataObject _serClientDataObject;
        private ISerClientDataObject _serClientDataObjectOriginal;
        /// <summary>
        /// Completed once, by PopulateUserData, with whether a client data object arrived.
        /// GetUserPreferences awaits it. It is never replaced here, so after the first load any
        /// later await returns at once.
        /// </summary>
        protected TaskCompletionSource<bool> _onSerClientDataObjectOriginalSet = new TaskCompletionSource<bool>();
        private readonly IGlobalWindowManager _globalWindowManager;
        private readonly ITabLayoutManager _layoutManager;
        private readonly IShutdownManager _shutdownManager;
        private readonly ISecurityManager _securityManager;
        private readonly IWorkstationDataRepository _workstationDataRepository;
        private readonly IKeyboardShortcutManager _keyboardShortcutManager;
        private readonly ILoginManager _loginManager;
        private readonly IDispatcher _dispatcher;
        private IPrimeDockManager _primeDockManager;
        private readonly Lazy<IPluginFactory> _pluginFactory;
        private readonly INavigationManager _navigationManager;
        private readonly IClipManager _clipManager;
        private readonly IMessenger _messenger;
        private readonly IUnityContainer _container;
        private readonly IFileIO _fileIo;
        private readonly ThreadSafeListWrapper<TabDefinitionModel> _tabsThreadSafe;
        private readonly ThreadSafeListWrapper<WorkspaceDefinitionModel> _workspacesThreadSafe;
        /// <summary>
        /// Per-screen counter, keyed by the screen object.
        /// </summary>
        private readonly Dictionary<System.Windows.Forms.Screen, int> _cascadeCountByScreen = new Dictionary<System.Windows.Forms.Screen, int>();
        private CancellationTokenSource _tabsLoadingTokenSource = new CancellationTokenSource();
        private CancellationTokenSource _workspacesLoadingTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Each semaphore starts with one slot, so only one holder at a time can enter the section
        /// it guards.
        /// </summary>
        private readonly SemaphoreSlim _loadTabsSemaphore = new SemaphoreSlim(1);
        private readonly SemaphoreSlim _loadWorkspacesSemaphore = new SemaphoreSlim(1);
        /// <summary>
        /// Ticks run on the UI dispatcher at ContextIdle priority. The constructor only sets its
        /// interval and handler and does not start it.
        /// </summary>
        private readonly DispatcherTimer _saveSharedDisplayTimer = new DispatcherTimer(DispatcherPriority.ContextIdle);
        private readonly WorkspaceStatsLogger _heartbeat;
        private ISerWorkspace _activeWorkspace;
        private IList<ISerWindow> _recentlyCreatedSerWindows;

        private ISerAddNewTabListFilter _addNewTabListFilter;
        private ISerTabListFilter _tabListFilter;
        private ISerWorkspaceListFilter _workspaceListFilter;
        private TabViewModelBase _activeTabViewModel;

        #endregion

        #region Properties

        public bool DoNotSaveWorkspaceOnLogoutOrExit { get; set; }
        public bool IsWorkspaceLoading { get; set; }
        /// <summary>
        /// Looks only at the original object from the server, not at _serClientDataObject.
        /// </summary>
        public bool IsClientDataObjectLoaded => _serClientDataObjectOriginal != null;
        public ISerWorkspace ActiveWorkspace
        {
            get { return _activeWorkspace;}
            set
            {
                _activeWorkspace = value;
                // Assigning through the property also resets the active workspace definition.
                // Assigning the field directly would skip that step.
                ResetActiveWorkspaceDefinition(_activeWorkspace);
            }
        }
        public ISerUser CurrentUser => _serUser;
        public ObservableCollection<WorkspaceDefinitionModel> WorkspaceDefinitions { get; } = new ObservableCollection<WorkspaceDefinitionModel>();
        private IList<ISerWorkspace> OriginalWorkspaces { get; set; }
        public ObservableCollection<TabDefinitionModel> TabDefinitions { get; } = new ObservableCollection<TabDefinitionModel>();
        private IList<ISerTab> OriginalTabs { get; set; }
        private readonly ObservableCollection<TabDefinitionModel> _predefinedLayoutDefinitions = new ObservableCollection<TabDefinitionModel>();
        public ObservableCollection<TabDefinitionModel> PredefinedLayoutDefinitions => _predefinedLayoutDefinitions;
        public IList<ISerSavedFilter> SavedFilters => _serClientDataObject.SavedFilters;
        public ISerSavedFilter CurrentFilter => _serClientDataObject.CurrentFilter;
        public ISerPhxUserPreferences UserPreferences
        {
            get { return _serClientDataObjectOriginal?.UserPreferences; }
            // The getter tolerates a missing data object, but the setter dereferences it. Assign
            // only after PopulateUserData has stored a non-null object, or a
            // NullReferenceException follows.
            set { _serClientDataObjectOriginal.UserPreferences = value; }
        }
        public IDictionary<string, string> SavedPluginPasswords
        {
            get { return _serClientDataObjectOriginal?.SavedPluginPasswords; }
            set { _serClientDataObjectOriginal.SavedPluginPasswords = value; }
        }
        public IDictionary<string, FolderTagState> SavedFolderTagState => _serClientDataObjectOriginal?.SourceTreeState;
        public IList<ISerWindow> RecentlyCreatedSerWindows
        {
            // Created empty on first read, so callers never get null.
            get { return _recentlyCreatedSerWindows ?? (_recentlyCreatedSerWindows = new List<ISerWindow>()); }
            private set { _recentlyCreatedSerWindows = value; }
        }

        /// <summary>
        /// True if any of the four map sources reports loaded. Reading _pluginFactory.Value creates
        /// the factory on first use.
        /// </summary>
        public bool IsMapLoaded => _pluginFactory.Value.IsMapLoaded || _pluginFactory.Value.IsStreetMapLoaded || _pluginFactory.Value.IsVxMapsLoaded || _globalWindowManager.IsMapCellLoaded();

        public ISerAddNewTabListFilter AddNewTabListFilter
        {
            get
            {
                // Created with default values on first read if no filter was set or loaded.
                return _addNewTabListFilter ?? (_addNewTabListFilter = new SerAddNewTabListFilter());
            }
            set
            {
                _addNewTabListFilter = value;
            }
        }

        public ISerTabListFilter TabListFilter
        {
            get
            {
                // The first read builds a default filter: its category comes from whether the
                // system uses multiple sites, and its mode is Stream. A filter loaded from the
                // client data object replaces it later.
                if (_tabListFilter == null)
                {
                    _tabListFilter = new SerTabListFilter();
                    _tabListFilter.CategoryType = _tabWorkspaceHelper.GetDefaultCategoryIndex(_loginManager.ConfigurationModel.UseMultipleSites);
                    _tabListFilter.TabMode = (int)TabModeEnum.Stream;
                }

                return _tabListFilter;
            }
            set
            {
                _tabListFilter = value;
            }
        }

        public ISerWorkspaceListFilter WorkspaceListFilter
        {
            get
            {
                if (_workspaceListFilter == null)
                {
                    _workspaceListFilter = new SerWorkspaceListFilter();
                    _workspaceListFilter.CategoryType = _tabWorkspaceHelper.GetDefaultCategoryIndex(_loginManager.ConfigurationModel.UseMultipleSites);
                }
                
                return _workspaceListFilter;
            }
            set
            {
                _workspaceListFilter = value;
            }
        }
        public ObservableCollection<TreeNodeModel> DataSourceTreeViewCollection { get; set; }
        public IOnScreenDataSourceManager OnScreenDataSourceManager { get; }

        #endregion

        #region Constructors

        public WorkspaceManager(IGlobalWindowManager globalWindowManager,
            ITabLayoutManager layoutManager,
            IShutdownManager shutdownManager,
            ISecurityManager securityManager,
            IWorkstationDataRepository workstationDataRepository,
            IDispatcher dispatcher,
            IKeyboardShortcutManager keyboardShortcutManager,
            ILoginManager loginManager,
            Lazy<IPluginFactory> pluginFactory,
            INavigationManager navigationManager,
            IClipManager clipManager,
            IMessenger messenger,
            IUnityContainer container,
            ISchedulerFactory schedulerFactory,
            IFileIO fileIo)
        {
            _globalWindowManager = globalWindowManager;
            _layoutManager = layoutManager;
            _shutdownManager = shutdownManager;
            _securityManager = securityManager;
            _workstationDataRepository = workstationDataRepository;
            _dispatcher = dispatcher;
            _keyboardShortcutManager = keyboardShortcutManager;
            _loginManager = loginManager;
            _pluginFactory = pluginFactory;
            _navigationManager = navigationManager;
            _clipManager = clipManager;
            _messenger = messenger;
            _container = container;
            _fileIo = fileIo;

            // Built here from the injected services rather than injected, so every manager
            // instance owns its own data source manager.
            OnScreenDataSourceManager = new OnScreenDataSourceManager(_securityManager, messenger, dispatcher, schedulerFactory);

            // Each registration routes one message type to a handler on this instance. From here
            // on, messages sent anywhere through the same messenger can reach this object.
            _messenger.Register<CloseSerWindowMessage>(this, CloseWindow);
            _messenger.Register<CloseTabMessage>(this, CloseTab);
            _messenger.Register<NewTabMessage>(this, NewTab);
            _messenger.Register<TabSavingMessage>(this, ReceiveTabSavingMessage);
            _messenger.Register<CellSelectedMessage>(this, ReceiveCellSelectedMessage);
            _messenger.Register<NewTabWindowMessage>(this, NewTabWindow);
            _messenger.Register<NewWorkspaceSavingMessage>(this, SaveAsNewWorkspace);
            _messenger.Register<UserLogoffMessage>(this, UserLogoffMessageReceived);
            _messenger.Register<ActiveWorkspaceIsDirtyMessage>(this, ReceiveActiveWorkspaceIsDirtyMessage);
            _messenger.Register<CenterCameraOnMapMessage>(this, ReceiveCenterCameraOnMapMessage);

            // The interval comes from user settings in seconds. For example, a setting of 30 gives
            // one tick every 30 seconds once the timer is enabled.
            var delayInSeconds = Settings.Default.SaveSharedDisplayIntervalInSeconds;
            _saveSharedDisplayTimer.Interval = TimeSpan.FromSeconds(delayInSeconds);
            _saveSharedDisplayTimer.Tick += SaveSharedDisplayTimer_Tick;

            // Sets a static flag, so it changes schema behaviour for every user of
            // JsonSchemaHelper in the process, not just this instance.
            JsonSchemaHelper.IS_TEST_SCHEMA_ACTIVE = Settings.Default.EnableCustomTestLayout;

            // Property initializers have already created TabDefinitions and WorkspaceDefinitions,
            // so the wrappers guard the exact collections the UI binds to.
            _tabsThreadSafe = new ThreadSafeListWrapper<TabDefinitionModel>(TabDefinitions);
            _workspacesThreadSafe = new ThreadSafeListWrapper<WorkspaceDefinitionModel>(WorkspaceDefinitions);
            _heartbeat = new WorkspaceStatsLogger(this, schedulerFactory.GetThreadPoolScheduler(), layoutManager);
        }

        #endregion

        #region Methods

        public Task ReloadWorkspacesAndTabsAsync()
        {
            // Workspaces and tabs are refreshed together. The reloaded message is not sent here;
            // ReloadWorkspacesAsync sends it after its own reload.
            return ReloadAllDataObjects();
        }

        public async Task ReloadWorkspacesAsync()
        {
            await LoadWorkspaceAndWorkspaceDefinitionModels();
            // Sent only after the reload has finished, so receivers see the refreshed definitions.
            SendWorkspaceManagerReLoadedMessage(true);
        }

        public async Task ReloadTabsAsync()
        {
            await LoadTabsAndTabDefinitions(true);
        }

        public ISerWindow GetWindow(ISerTab tab)
        {
            // With no active workspace there are no windows to search.
            if (ActiveWorkspace == null)
            {
                return null;
            }

            // Returns the first window of the active workspace whose tabs contain the given tab,
            // or null if none does.
            var window = ActiveWorkspace.Windows.Where(p => p.Tabs.Contains(tab)).FirstOrDefault();
            return window;
        }

        public Dranetia.Phoenix.UI.Tab.TabWindow GetWindow(ISerWindow window)
        {
            // Other window types, and a null argument, return null without scanning any windows.
            if (window?.WindowType != WindowType.TabWindow)
            {
                return null;
            }

            // Walks the windows in the global manager's sorted order. The first tab window whose
            // active model window equals the argument wins.
            var activeWindows = _globalWindowManager.GetSortedWindows().OfType<TabWindow>().ToList();
            TabWindow result = null;

            foreach (var activeWindow in activeWindows)
            {
                var serWindow = GetWindow(activeWindow);
                if (serWindow != null && serWindow.Equals(window))
                {
                    result = activeWindow;
                    break;
                }
            }

            return result;
        }

        private ISerWindow GetWindow(Dranetia.Phoenix.UI.Tab.TabWindow window)
        {
            // Reads UI elements, so the lookup is marshalled to the window's dispatcher when
            // called from another thread.
            return window.DispatchIfNeeded<ISerWindow>(() =>
            {
                var windowContentControl = window.DockableWindowContent;
                if (windowContentControl?.Content == null)
                {
                    return null;
                }

                // The chain is: docked content, then its tab container view, then that view's
                // DataContext view model, then its ActiveWindow. A missing content, DataContext or
                // active window returns null.
                var tabControlView = (TabContainerViewBase)windowContentControl.Content;
                if (tabControlView == null || tabControlView.DataContext == null)
                {
                    return null;
                }

                var tabContainerViewModelBase = (TabContainerViewModelBase)tabControlView.DataContext;
                if (tabContainerViewModelBase == null || tabContainerViewModelBase.ActiveWindow == null)
                {
                    return null;
                }

                return tabContainerViewModelBase.ActiveWindow;
            });
        }

        public async Task<ISerPhxUserPreferences> GetUserPreferences()
        {
            // Waits only while preferences are still null. If the load finished with no data
            // object, the task has already completed and null is returned.
            if (UserPreferences == null)
            {
                await _onSerClientDataObjectOriginalSet.Task;
            }
         
            return UserPreferences;
        }
       
        /// <summary>
        /// Turns a failed load into an InvalidOperationException instead of passing null on to
        /// callers.
        /// </summary>
        private async Task ThrowIfUserPreferencesFailsToLoad()
        {
            var userPreferences = await GetUserPreferences();

            if (userPreferences == null)
            {
                throw new System.InvalidOperationException($"{nameof(UserPreferences)} is null.");
            }
        }

        public async Task LoadAsync(ISerUser serUser)
        {
            // Stored first because PopulateUserData and the default-workspace lookup both read the
            // user.
            _serUser = serUser;

            try
            {
                await PopulateUserData();
            }
            catch (SerenityException e)
            {
                Log.DebugException(e);
                _globalWindowManager.ShowServerErrorDialog();
                return;
            }

            // Sent only after user data has been fetched, so receivers can read the definitions
            // and filters.
            _messenger.Send(
                new GalaSoft.MvvmLight.Messaging.NotificationMessage(Constants.WorkspaceManagerLoadedMessage));

            _heartbeat.Start();

            var workspaceDefinition = FindDefaultWorkspaceForCurrentUser();

            var workspace = workspaceDefinition?.SerWorkspace;

            // The default can be null, for example a local admin on a single-site system or an
            // empty shared-display file; null is still passed on.
            await LoadWorkspace(workspace, true, true);

            if (_globalWindowManager.IsSharedDisplayMode)
            {
                // Shared display mode reads its default from a data file, and this timer is only
                // enabled in that mode.
                EnableSharedDisplayTimer();
            }
        }

        private WorkspaceDefinitionModel FindDefaultWorkspaceForCurrentUser()
        {
            WorkspaceDefinitionModel result = null;

            // A local admin on a single-site system gets no default workspace, matching the early
            // return in PopulateUserData. If the login manager or its configuration is missing,
            // the ?? true treats the system as multi-site, so this early return is skipped.
            if (((_serUser?.IsLocalAdmin ?? false) && !(_loginManager?.ConfigurationModel?.UseMultipleSites ?? true)))
            {
                return result;
            }

            // Outside shared display, a default exists only once the server workspaces have been
            // loaded.
            if (OriginalWorkspaces != null && !_globalWindowManager.IsSharedDisplayMode)
            {
                if (_serUser.IsDomainLocal) //Workspace owner defined in a domain local or user name
                {
                    // A domain-local user is first matched by the employee name. If that finds
                    // nothing, the UPN search below runs; other users are matched only by UPN.
                    string ownerPrefix = ((IEmployeeInfo)_serUser).Name;

                    // When several workspaces match, the most recently modified wins. For example,
                    // of two matches changed at 09:00 and 11:00, the 11:00 one is chosen.
                    result = _workspacesThreadSafe
                        .Where(ws => !ws.IsExplicitlySaved && !string.IsNullOrEmpty(ws.Owner) && ws.Owner.Equals(ownerPrefix) && ws.Name.Equals(DranetiaCurrentWorkspaceName))
                        .OrderByDescending(ws => ws.SerWorkspace.ModifiedDate).FirstOrDefault();
                }

                if (result == null) //Workspace owner defined in a UPN
                {
                    string owner = _serUser.UPN;
                    result = _workspacesThreadSafe.Where(ws =>
                        !ws.IsExplicitlySaved && !string.IsNullOrEmpty(ws.Owner) && ws.Owner.Equals(owner) &&
                        ws.Name.Equals(DranetiaCurrentWorkspaceName)).OrderByDescending(ws => ws.SerWorkspace.ModifiedDate)
                        .FirstOrDefault();
                }

            }
            else if (_globalWindowManager.IsSharedDisplayMode)
            {
                // If shutdown workspace is a shared display, then load from data file
                var filePath = Dranetia.Phoenix.Common.Constants.CommonDirectories.CommonAppDataFolder.IncludeTrailingBackslash() + SHARED_DISPLAY_DATA_FILE;
                // If the file yields an empty string, or deserialization returns null, no default
                // is found.
                var data = DataFileHelper.ReadDataFromFile(filePath);

                if (!string.IsNullOrEmpty(data))
                {
                    var workspace = SerDataObjectHelper.DeserializeSerDataObject<ISerWorkspace>(data);
                    if (workspace != null)
                    {
                        // Reset the window positions (these get saved when shared display is active but we don't want to load them)
                        foreach (var window in workspace.Windows)
                        {
                            window.DockPosition = Dranetia.Phoenix.Common.Constants.PrimeDockPosition.Center;
                            window.ZIndex = 1;
                        }

                        // The model is built from the deserialized workspace with the current user
                        // and security system. It is not looked up among the server definitions.
                        var originalSerSystem = _securityManager.SerSystem;
                        result = new WorkspaceDefinitionModel(workspace, CurrentUser, originalSerSystem);
                        //Do not save, leave row "dirty"
                    }
                }
            }

            return result;
        }

        private void PopulateFilterValuesFromClientDataObject(ISerClientDataObject serClientDataObject)
        {
            // Each saved filter is taken through Clone rather than used as the stored instance. On
            // multi-site systems the category is then forced to public-and-my-tabs; single-site
            // systems keep the saved category.
            if (_serClientDataObjectOriginal.TabListFilter != null)
            {
                TabListFilter = (ISerTabListFilter) ((ICloneable) _serClientDataObjectOriginal.TabListFilter).Clone();
                TabListFilter.CategoryType = _loginManager.ConfigurationModel.UseMultipleSites ? (int) CategoryTypeEnum.PublicAndMyTabs : TabListFilter.CategoryType;
            }

            if (_serClientDataObjectOriginal.WorkspaceListFilter != null)
            {
                WorkspaceListFilter = (ISerWorkspaceListFilter) ((ICloneable) _serClientDataObjectOriginal.WorkspaceListFilter).Clone();
                WorkspaceListFilter.CategoryType = _loginManager.ConfigurationModel.UseMultipleSites ? (int) CategoryTypeEnum.PublicAndMyTabs : WorkspaceListFilter.CategoryType;
            }

            // Any non-empty search text already in the current add-new-tab filter survives the
            // swap. For example, if "north" was typed before loading, the cloned filter ends with
            // FilterText "north" whatever the saved value was.
            if (_serClientDataObjectOriginal.AddNewTabListFilter != null)
            {
                var filterText = string.Empty;
                if (!string.IsNullOrEmpty(AddNewTabListFilter?.FilterText))
                {
                    filterText = AddNewTabListFilter.FilterText;
                }

                AddNewTabListFilter = (ISerAddNewTabListFilter)((ICloneable)_serClientDataObjectOriginal.AddNewTabListFilter).Clone();
                if (!string.IsNullOrEmpty(filterText))
                {
                    AddNewTabListFilter.FilterText = filterText;
                }
            }
        }

        private async Task PopulateUserData()
        {
            var stopwatch = Stopwatch.StartNew();
            
            // Set before anything else so that IsClientDataObjectLoaded and the preference getters
            // can see it.
            _serClientDataObjectOriginal = await GetClientDataObject();
            // Released right after the fetch so that waiters in GetUserPreferences resume before
            // the slower model and list loading.
            _onSerClientDataObjectOriginalSet.TrySetResult(_serClientDataObjectOriginal != null);

            PopulateFilterValuesFromClientDataObject(_serClientDataObjectOriginal);

            Log.Debug($"Getting data object took {stopwatch.ElapsedMilliseconds}ms");
            stopwatch.Restart();

            // Runs before the local-admin return below, so these models are built for every user.
            PopulateObservableModels();

            Log.Debug($"Populating models took {stopwatch.ElapsedMilliseconds}ms");
            stopwatch.Restart();

            if (_serUser.IsLocalAdmin && !_loginManager.ConfigurationModel.UseMultipleSites)
            {
                //This only works in singleSite systems currently... because local admin doesn't have the tabs stored in elastic
                return;
            }

            // Workspaces are loaded before tabs, and each step's duration is logged separately,
            // restarting the stopwatch between them.
            await LoadWorkspaceAndWorkspaceDefinitionModels();
            Log.Debug($"Loading workspaces and definitions took {stopwatch.ElapsedMilliseconds}ms");
            stopwatch.Restart();

            await LoadTabsAndTabDefinitions(true);
            Log.Debug($"Loading tabs took {stopwatch.ElapsedMilliseconds}ms");
            stopwatch.Stop();
        }

        #endregion
    }
}
