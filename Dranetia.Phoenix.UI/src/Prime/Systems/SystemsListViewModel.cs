/*
 * Keeps the list of monitored systems shown in a WPF panel. The list is built from the sites in a
 * working copy of the login manager's configuration, and can first be refreshed from a shared
 * systems list. Messenger messages drive its lifecycle: a login copies the configuration and loads
 * the systems, a logoff clears them, and saved-configuration or connection-state messages update
 * them in place. Commands connect and disconnect systems through the connection manager, enforce a
 * connection limit, and run an edit mode whose changes are either saved through the login manager
 * or reverted by recopying its configuration. A sorted, filtered collection view applies the
 * filter text after a short delay, and a throttled Rx subject starts a time check once no
 * auto-connecting system is still pending.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Collections;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Login.Messages;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Prime.Configuration;
using Dranetia.Phoenix.UI.Properties;
using Dranetia.Phoenix.UI.Services.SSO;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Connection;
using Unity.Resolution;
using Settings = Dranetia.Phoenix.UI.Properties.Settings;

namespace Dranetia.Phoenix.UI.Prime.Systems
{
    public class SystemsListViewModel : Dranetia.Phoenix.UI.ViewModel.SeViewModelBase, IMissionControlRefresh
    {
        /// <summary>
        /// Wires each command to its handler, builds the sorted and filtered view over Systems,
        /// registers for messenger messages and sets up the throttled time-check stream. Commands
        /// given a can-execute function are enabled or disabled by it.
        /// </summary>
        public SystemsListViewModel(ILoginManager loginManager, IMessenger messenger, IGlobalWindowManager globalWindowManager, IUserLoginService userLoginService, IConnectionManager connectionManager, ISingleSignOnService singleSignOnService)
        {
            _loginManager = loginManager;
            _messenger = messenger;
            _globalWindowManager = globalWindowManager;
            _userLoginService = userLoginService;
            _connectionManager = connectionManager;
            _singleSignOnService = singleSignOnService;

            ClearFilterTextCommand = new RelayCommand(SystemsList_ClearFilterText);
            // Enabled only while CanUserEditSystemsList holds, that is, when no shared list is
            // used or the shared path is writeable.
            EditSystemConnectionCommand = new RelayCommand(new Action(EditSystemConfiguration), new Func<bool>(CanEditSystemConfiguration));
            RefreshCommand = new RelayCommand(new Action(ExecuteRefreshSystemListCommand), new Func<bool>(CanExecuteRefreshSystemListCommand));
            PopoutCommand = new RelayCommand(new Action(ExecutePopoutCommand));
            // Expects a two-element object array holding the system and the requested state;
            // ExecuteToggleSystemConnectionCommand ignores anything else.
            ToggleSystemConnectionCommand = new AsyncDelegateCommand<object>(ExecuteToggleSystemConnectionCommand);
            EditSystemListCommand = new RelayCommand(new Action(ExecuteEditSystemListCommand), new Func<bool>(CanExecuteEditSystemListCommand));
            EditSystemCommand = new RelayCommand<SystemModel>(new Action<SystemModel>(ExecuteEditSystemCommand), new Func<SystemModel, bool>(CanExecuteEditSystemCommand));
            AddSystemCommand = new RelayCommand(new Action(ExecuteAddSystemCommand));
            DeleteSystemCommand = new RelayCommand<SystemModel>(new Action<SystemModel>(ExecuteDeleteSystemCommand), new Func<SystemModel, bool>(CanExecuteDeleteSystemCommand));
            // Cancel, save and close receive the editing window, so they can set its dialog result
            // and close it when edit mode was opened modally.
            CancelEditCommand = new AsyncDelegateCommand<ICloseable>(ExecuteCancelEditCommand);
            SaveEditCommand = new AsyncDelegateCommand<ICloseable>(ExecuteSaveEditCommand, CanExecuteSaveEditCommand);
            CloseWindowCommand = new AsyncDelegateCommand<ICloseable>(ExecuteCloseWindowCommand);
            ExportSystemsCommand = new RelayCommand(new Action(ExecuteExportSystemsCommand));
            ImportSystemsCommand = new AsyncDelegateCommand(ExecuteImportSystemsCommand);
            UpdateCustomFieldFilters = new RelayCommand(new Action(ExecuteUpdateCustomFieldFilters));

            // GetDefaultView returns the one default view kept for the Systems collection, so the
            // filter and sort set here apply to every binding that uses Systems directly.
            SystemsView = (CollectionView)CollectionViewSource.GetDefaultView(Systems);
            // OnFilter is rerun for every item on each Refresh, which FilterCollection and
            // LoadSystemsAsync trigger.
            SystemsView.Filter = OnFilter;
            // The view resolves "Name" as a property path on each item, so the string must match
            // the SystemModel property name.
            SystemsView.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));

            _messenger.Register<UserLoginMessage>(this, OnUserLoggedIn);
            _messenger.Register<UserLogoffMessage>(this, OnUserLoggedOff);
            _messenger.Register<ConfigurationSavedMessage>(this, OnConfigurationSaved);
            _messenger.Register<ConnectionLostMessage>(this, OnConnectionLost);
            _messenger.Register<ConnectionReestablishedMessage>(this, OnConnectionReestablished);
            // Hooking the collection before any item is added lets SystemsChanged attach
            // SystemPropertyChanged to each system, which keeps ConnectedSystemCount current.
            Systems.CollectionChanged += SystemsChanged;

            _systemConnectedSubject = new Subject<bool>();
            // Throttle passes a value on only after SYSTEM_CONNECTED_DELAY (4 s) goes by with no
            // newer value, so a burst of connects and disconnects ends in one time check.
            // ObserveOn runs that check on the thread pool instead of the caller's thread. The
            // emitted bool is not used.
            _systemConnectedSubject.Throttle(SYSTEM_CONNECTED_DELAY)
                .ObserveOn(ThreadPoolScheduler.Instance)
                .Subscribe(connectionsAllAccountedFor =>
                {
                    // Runs once per quiet period. For example, three values emitted 1 s apart lead
                    // to a single call, 4 s after the last one.
                    _userLoginService.CheckTimeOnSystemsAsync();
                }); 
        }

        #region Commands

        public RelayCommand ClearFilterTextCommand { get; private set; }
        public RelayCommand EditSystemConnectionCommand { get; private set; }
        public ICommand RefreshCommand { get; private set; }
        public ICommand PopoutCommand { get; private set; }
        public ICommand EditSystemListCommand { get; private set; }
        public RelayCommand<SystemModel> EditSystemCommand { get; private set; }
        public RelayCommand AddSystemCommand { get; private set; }
        public RelayCommand<SystemModel> DeleteSystemCommand { get; private set; }
        public AsyncDelegateCommand<ICloseable> CancelEditCommand { get; private set; }
        public AsyncDelegateCommand<ICloseable> SaveEditCommand { get; private set; }
        public AsyncDelegateCommand<object> ToggleSystemConnectionCommand { get; private set; }
        public AsyncDelegateCommand<ICloseable> CloseWindowCommand { get; private set; }
        public RelayCommand ExportSystemsCommand { get; private set; }
        public AsyncDelegateCommand ImportSystemsCommand { get; private set; }
        public AsyncDelegateCommand TestAllConnectionsCommand { get; private set; }
        public RelayCommand UpdateCustomFieldFilters { get; private set; }

        #endregion Commands

        #region Public properties

        /// <summary>
        /// Read once from application settings when the type is first used. CheckSystemLimit
        /// compares ConnectedSystemCount against it, so with a limit of 5 the sixth connection
        /// attempt opens the warning window.
        /// </summary>
        public static readonly int SYSTEM_CONNECTION_LIMIT = Settings.Default.MaxSystemConnections;

        /// <summary>
        /// 250 ms between a filter text change and the view refresh.
        /// </summary>
        private static TimeSpan _FILTER_DELAY = TimeSpan.FromMilliseconds(250);
        /// <summary>
        /// FilterText hands each change to this delayer, which runs FilterCollection after
        /// _FILTER_DELAY instead of refreshing inside the setter.
        /// </summary>
        private readonly ActionDelayer _filterDelayer = new ActionDelayer(_FILTER_DELAY, false, true);

        /// <summary>
        /// Receives a value each time CheckAllSystemsTime finds no auto-connecting system still
        /// waiting. The constructor's throttled subscription turns these values into time checks.
        /// </summary>
        private readonly ISubject<bool> _systemConnectedSubject;
        private static readonly TimeSpan SYSTEM_CONNECTED_DELAY = TimeSpan.FromSeconds(4);

        /// <summary>
        /// Union of the custom field names across the loaded systems. LoadSystemsAsync replaces it
        /// only when the set of names changes, so the column layout is redrawn only then.
        /// </summary>
        private HashSet<string> _customFieldNames = new HashSet<string>();

        /// <summary>
        /// Reentrancy guard: a LoadSystemsAsync call made while another load is running returns at
        /// once, without loading.
        /// </summary>
        private bool _isLoadingSystems;
        private bool _isEditMode;
        private bool _isDirty;
        /// <summary>
        /// Backs UseModalEditMode. When true, leaving edit mode through save, cancel or close also
        /// sets the window's dialog result, and save or cancel closes the window.
        /// </summary>
        private bool _closeOnExitEditMode;
        /// <summary>
        /// While true, ConnectToSystem copies MsaSavedUsername and MsaSavedPassword onto each
        /// system, and PromptForPasswordIfNeeded never prompts.
        /// </summary>
        private bool _useSavedMsaCredentials;
        private bool _isMsaNoCredentialsModeLogin;

        private CollectionView _systemsView;
        private string _filterText;
        private bool _showClearFilterButton;
        private SystemModel _selectedItem;
        private readonly ILoginManager _loginManager;
        private readonly IMessenger _messenger;
        private readonly IGlobalWindowManager _globalWindowManager;
        private readonly IUserLoginService _userLoginService;
        private readonly IConnectionManager _connectionManager;
        private readonly ISingleSignOnService _singleSignOnService;
        private int _connectedSystemCount;
        private string _loadingText;

        private ObservableCollection<CustomFieldModel> _customFieldFilters = new ObservableCollection<CustomFieldModel>();
        private bool _isFilterPanelExpanded = true;
        /// <summary>
        /// These start empty, and OnUserLoggedIn resets them to empty at each login in
        /// no-credentials mode.
        /// </summary>
        private string _msaSavedUsername = "";
        private string _msaSavedPassword = "";

        /// <summary>
        /// Working copy of the configuration. Edits change only this copy until SaveEditAsync
        /// passes it to the login manager. CopyFrom overwrites it from the login manager on login,
        /// on a saved-configuration message and on cancel.
        /// </summary>
        public ConfigurationModel ConfigurationModel
        {
            get { return _configurationModel; }
            private set { Set(ref _configurationModel, value); }
        }
        private ConfigurationModel _configurationModel = new ConfigurationModel();

        /// <summary>
        /// One entry per configured site with a non-local address. LoadSystemsAsync reconciles this
        /// collection in place and keeps existing entries by unique key, so their connection state
        /// survives a reload.
        /// </summary>
        public SynchronizedObservableCollection<SystemModel> Systems { get { return _systems; } }
        private readonly SynchronizedObservableCollection<SystemModel> _systems = new SynchronizedObservableCollection<SystemModel>();
        
        public CollectionView SystemsView
        {
            get
            {
                return _systemsView;
            }
            private set
            {
                // Change notification is raised only when a different view instance is assigned.
                if (!ReferenceEquals(_systemsView, value))
                {
                    _systemsView = value;
                    NotifyPropertyChanged("SystemsView");
                }
            }
        }

        public string FilterText
        {
            get
            {
                return _filterText;
            }
            // Setting the same text returns early, so no extra notification or refresh is
            // scheduled.
            set
            {
                if (_filterText == value)
                {
                    return;
                }
                _filterText = value;
                // The clear button is hidden for empty text and also for the hint string, which
                // OnFilter likewise treats as no filter.
                ShowClearFilterButton = !string.IsNullOrEmpty(_filterText) && !string.Equals(_filterText, PhoenixStrings.SystemsListFilterHint);

                NotifyPropertyChanged("FilterText");
                // The view is refreshed through the delayer instead of on every keystroke.
                _filterDelayer.Execute(() => FilterCollection());
            }
        }

        public bool ShowClearFilterButton
        {
            get
            {
                return _showClearFilterButton;
            }
            set
            {
                if (_showClearFilterButton == value)
                {
                    return;
                }
                _showClearFilterButton = value;
                NotifyPropertyChanged("ShowClearFilterButton");
            }
        }

        public SystemModel SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            // Unlike the Set-based properties, this setter raises PropertyChanged on every
            // assignment, even when the value is unchanged.
            set
            {
                _selectedItem = value;
                NotifyPropertyChanged("SelectedItem");
            }
        }

        /// <summary>
        /// Recomputed by SystemPropertyChanged whenever any system's ConnectionStatus changes. Only
        /// Connected systems count; ConnectedDegraded systems do not.
        /// </summary>
        public int ConnectedSystemCount
        {
            get { return _connectedSystemCount; }
            set { Set(ref _connectedSystemCount, value); }
        }

        /// <summary>
        /// Non-null while LoadSystemsAsync runs. CanExecuteRefreshSystemListCommand uses its
        /// emptiness to block a refresh during loading.
        /// </summary>
        public string LoadingText
        {
            get { return _loadingText; }
            set { Set(ref _loadingText, value); }
        }

        public bool CanBeStandAlone { get { return true; } }

        public HashSet<string> CustomFieldNames
        {
            get { return _customFieldNames; }
            set { Set(ref _customFieldNames, value); }
        }

        public bool IsInEditMode
        {
            get { return _isEditMode; }
            set { Set(ref _isEditMode, value); }
        }

        /// <summary>
        /// Gates SaveEditCommand. Edit, add, delete and import set it; save and cancel clear it.
        /// </summary>
        public bool IsDirty
        {
            get { return _isDirty; }
            set { Set(ref _isDirty, value); }
        }

        public bool UseModalEditMode
        {
            get { return _closeOnExitEditMode; }
            set { Set(ref _closeOnExitEditMode, value); }
        }

        public ObservableCollection<CustomFieldModel> CustomFieldFilters
        {
            get { return _customFieldFilters; }
            set { Set(ref _customFieldFilters, value); }
        }

        public bool IsFilterPanelExpanded
        {
            get { return _isFilterPanelExpanded; }
            set { Set(ref _isFilterPanelExpanded, value); }
        }

        public string MsaSavedUsername
        {
            get { return _msaSavedUsername; }
            set { Set(ref _msaSavedUsername, value); }
        }

        public string MsaSavedPassword
        {
            get { return _msaSavedPassword; }
            set { Set(ref _msaSavedPassword, value); }
        }

        public bool UseSavedMsaCredentials
        {
            get { return _useSavedMsaCredentials; }
            set { Set(ref _useSavedMsaCredentials, value); }
        }

        /// <summary>
        /// Evaluated live against the login manager's configuration: true only when multiple sites
        /// and no-credentials mode are both on.
        /// </summary>
        public bool IsMsaNoCredentialsModeEnabled
        {
            get { return (_loginManager.ConfigurationModel.UseMultipleSites && _loginManager.ConfigurationModel.MsaNoCredentialsMode); }
        }

        /// <summary>
        /// Records that the current session started in no-credentials mode, so OnUserLoggedOff
        /// knows to disconnect the systems connected during it.
        /// </summary>
        public bool IsMsaNoCredentialsModeLogin
        {
            get { return _isMsaNoCredentialsModeLogin; }
            set { Set(ref _isMsaNoCredentialsModeLogin, value); }
        }

        /// <summary>
        /// True when any site in the login manager's configuration uses single sign-on.
        /// PromptForPasswordIfNeeded checks it before marking the credentials invalid.
        /// </summary>
        public bool IsSSOSet
        {
            get { return _loginManager.ConfigurationModel.Sites.Where(s => s.UseSingleSignOn).Any(); }
        }
        #endregion Public properties

        #region Systems list events

        /// <summary>
        /// Runs as async void from the messenger, so nothing awaits it; exceptions are caught and
        /// logged here instead of reaching the caller.
        /// </summary>
        private async void OnUserLoggedIn(UserLoginMessage userLoginMessage)
        {
            try
            {
                // Copies the configuration before loading, so LoadSystemsAsync builds systems from
                // the logged-in user's sites.
                ConfigurationModel.CopyFrom(_loginManager.ConfigurationModel);
                if (IsMsaNoCredentialsModeEnabled) { 
                    IsMsaNoCredentialsModeLogin = true;
                }
                // With Systems empty, the load that follows treats every site as new, adds it and
                // connects those marked to connect automatically.
                Systems.Clear();
                // The load is awaited, so the credential-clearing loop below sees every
                // system the load has added.
                await LoadSystemsAsync(false);

                // In no-credentials mode, stored credentials are wiped from every system after the
                // load, and saved session credentials are reset. Later connections then prompt
                // again.
                if (IsMsaNoCredentialsModeEnabled)
                {
                    foreach (SystemModel system in Systems)
                    {
                        system.ClearCredentials();
                    }
                    
                    if (UseSavedMsaCredentials)
                    {
                        UseSavedMsaCredentials = false;
                        MsaSavedUsername = "";
                        MsaSavedPassword = "";
                    }
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }
        /// <summary>
        /// Async void like the login handler. Systems are disconnected only when the session
        /// started in no-credentials mode; otherwise they are just removed from the list.
        /// </summary>
        private async void OnUserLoggedOff(UserLogoffMessage userLogoffMessage)
        {
            if (IsMsaNoCredentialsModeLogin)
            {
                foreach (SystemModel system in Systems)
                {
                    if (system.ConnectionStatus == SystemConnectionState.Connected)
                    {
                        await DisconnectFromSystem(system);
                    }
                }
                IsMsaNoCredentialsModeLogin = false;
            }
            
            Systems.Clear();
            Cleanup();
        }

        public override void Cleanup()
        {             
        }

        /// <summary>
        /// Does nothing unless a shared list is configured. On success it merges the user's
        /// per-site data into the loaded sites, replaces the working copy's sites with them and
        /// saves the configuration. On failure it warns, tries the cache, and if that also fails
        /// keeps the current sites.
        /// </summary>
        private async Task LoadSharedConfigurationAsync()
        {
            if (ConfigurationModel.UseSharedSystemConfigList)
            {
                var loadResult = await SharedSystemsConfigurationHelper.LoadSharedSystemsListAsync(ConfigurationModel.SharedSystemsConfigPath, ConfigurationModel.SharedSystemsConfigPathUsername, ConfigurationModel.SharedSystemsConfigPathPassword, ConfigurationModel.UseSingleSharedConfigFile);

                var sites = loadResult.Sites;

                // Example: the shared path cannot be read. The warning is shown, told whether
                // cached files exist, and a cached list that loads successfully is used instead.
                if (loadResult.Result != GET_FILES_RESULT.SUCCESS)
                {
                    var mightUseCache = SharedSystemsConfigurationHelper.HaveCachedSystemFiles(
                        ConfigurationModel.SharedSystemsConfigPath, ConfigurationModel.UseSingleSharedConfigFile);
                    _globalWindowManager.ShowLoadSharedMasterListConfigurationWarning(loadResult, mightUseCache);
                    if (mightUseCache)
                    {
                        loadResult = await SharedSystemsConfigurationHelper.LoadCachedSystemsListAsync(ConfigurationModel.SharedSystemsConfigPath, ConfigurationModel.UseSingleSharedConfigFile);
                        if (loadResult.Result == GET_FILES_RESULT.SUCCESS)
                        {
                            sites = loadResult.Sites;
                        }
                    }
                }

                // If the cache was tried, loadResult now holds the cache result, so this tests
                // whichever load ran last.
                if (loadResult.Result == GET_FILES_RESULT.SUCCESS)
                {
                    foreach (var site in sites)
                    {
                        // Sites are matched by their Equals. A site already in the working copy
                        // keeps the user's credentials, SSO choice and auto-connect setting.
                        var partialSite = ConfigurationModel.Sites.FirstOrDefault(s => s.Equals(site));
                        if (partialSite != null)
                        {
                            site.UserName = partialSite.UserName;
                            site.UserPassword = partialSite.UserPassword;
                            site.UseSingleSignOn = partialSite.UseSingleSignOn;
                            site.ConnectAutomatically = partialSite.ConnectAutomatically;
                        }
                        else
                        {
                            // A site new to this user takes the current site's credentials and SSO
                            // setting, or empty and false when there is no current site, and never
                            // connects automatically.
                            site.UserName = _loginManager.ConfigurationModel.CurrentSite?.UserName ?? string.Empty;
                            site.UserPassword = _loginManager.ConfigurationModel.CurrentSite?.UserPassword ?? string.Empty;
                            site.UseSingleSignOn = _loginManager.ConfigurationModel.CurrentSite?.UseSingleSignOn ?? false;
                            site.ConnectAutomatically = false;
                        }
                    }
                    // The sites are replaced wholesale, so a local site that is missing from the
                    // shared list is dropped.
                    ConfigurationModel.Sites.Clear();
                    ConfigurationModel.Sites.AddRange(sites);

                    ConfigurationFileHelper.SaveConfiguration(ConfigurationModel);
                }
                else
                {
                    Log.Debug(string.Format("Failed to load shared configuration due to {0}. Falling back to values stored in Configuration.xml", loadResult.Result));
                }
            }
        }

        /// <summary>
        /// Reconciles Systems with the working copy's sites. With reload true (the default), it
        /// first pulls the shared list; login, saved-configuration messages, add, edit, delete and
        /// import pass false.
        /// </summary>
        public async Task LoadSystemsAsync(bool reload = true)
        {
            if (_isLoadingSystems)
            {
                return;
            }

            try
            {
                _isLoadingSystems = true;

                //Show the Loading animation.
                LoadingText = PhoenixStrings.LoadingText;
                Log.Debug($"{reload} {Systems.Count}");

                // Snapshot of the current systems by unique key. Keys still in the dictionary
                // after the loop below belong to systems whose site is gone. Duplicate keys keep
                // the last system.
                var oldSystems = new Dictionary<string, SystemModel>();
                Systems.ForEach(s => oldSystems[s.GetUniqueKey()] = s);

                if (reload)
                {
                    await LoadSharedConfigurationAsync();
                }

                var newFieldNames = new HashSet<string>();
                // Iterates a copy, so the loop is unaffected if Sites changes while a connect
                // below is awaited.
                foreach (var site in ConfigurationModel.Sites.ToArray())
                {
                    //Do not include any local connections
                    if (string.IsNullOrEmpty(site.ServerAddress) || string.Equals(site.ServerAddress, PhoenixStrings.LocalWorkstationText))
                        continue;

                    // A fresh model is built for every site. An existing entry is updated from it
                    // instead of being replaced, so bindings and connection state on the old
                    // object carry over.
                    var system = site.ToSystemModel();
                    var key = system.GetUniqueKey();

                    if (oldSystems.ContainsKey(key))
                    {
                        var oldSystem = oldSystems[key];
                        //copy over the system ID because we can't get it from the model or the saved settings
                        //Must copy before the "UpdateFrom".
                        system.SystemId = oldSystem.SystemId;

                        oldSystem.UpdateFrom(system, keepCredentialsIfBlank: false);
                        // Removing the key marks this old system as still configured, so the
                        // cleanup loop below keeps it.
                        oldSystems.Remove(key);
                    }
                    else
                    {
                        Systems.Add(system);
                        // Auto-connect is cleared before connecting, so a later load does not
                        // connect this system again. userInitiated false means a failed attempt is
                        // not retried with a forced prompt.
                        if (system.ConnectAutomatically && system.ConnectionStatus == SystemConnectionState.Disconnected)
                        {
                            system.ConnectAutomatically = false;
                            await ConnectToSystem(system, false);
                        }
                    }

                    // Collected for every remaining site, whether it is new or already known.
                    newFieldNames.UnionWith(system.SystemCustomFields.FieldNames);
                }

                //Remove any remaining systems that were in the original Systems list, but not in the shared config
                foreach (var oldSystem in oldSystems.Values)
                {
                    // A connected system whose site disappeared is disconnected, and its matching
                    // site in the login manager's configuration is flagged to connect
                    // automatically.
                    if (oldSystem.ConnectionStatus == SystemConnectionState.Connected)
                    {
                        await DisconnectFromSystem(oldSystem);

                        var oldSiteConfig = _loginManager.ConfigurationModel.Sites.FirstOrDefault(s => s.MatchesSystemModel(oldSystem));

                        if (oldSiteConfig != null)
                        {
                            oldSiteConfig.ConnectAutomatically = true;
                        }
                    }
                    Systems.Remove(oldSystem);
                }

                //If the custom field names are different, update this so that it draws the right columns.
                if (!newFieldNames.SetEquals(CustomFieldNames))
                {
                    CustomFieldNames = newFieldNames;
                }
            }
            finally
            {
                // Runs even if the load throws: the guard is released, the loading text is cleared
                // and the view is refreshed, so the filter and sort apply to any added systems.
                _isLoadingSystems = false;

                //Hide the Loading animation.
                LoadingText = null;
                SystemsView?.Refresh();
            }
        }

        /// <summary>
        /// Malformed input is ignored without error. For example, new object[] { system, true }
        /// connects after the limit check, while { system, "true" } does nothing because as bool?
        /// gives null for a string.
        /// </summary>
        public async Task ExecuteToggleSystemConnectionCommand(object parameters)
        {
            //Verify the input is an array of 2 elements (model, bool).
            if (parameters == null || !parameters.GetType().IsArray)
            {
                return;
            }

            var paramArray = (object[])parameters;
            if (paramArray.Length != 2)
            {
                return;
            }

            var system = paramArray[0] as SystemModel;
            var enableConnection = paramArray[1] as bool?;

            //Verify the correct parameters were set.
            if (system == null || enableConnection == null)
            {
                return;
            }

            //Execute connect/disconnect
            if (enableConnection.Value)
            {
                var allowConnection = await CheckSystemLimit();

                if (!allowConnection)
                {
                    // When the limit check refuses, the status is set back to Disconnected and no
                    // connection is attempted.
                    system.ConnectionStatus = SystemConnectionState.Disconnected;
                    return;
                }

                await ConnectToSystem(system, true);
            }
            else
            {
                await DisconnectFromSystem(system);
            }
        }

        private bool CanEditSystemConfiguration()
        {
            return CanUserEditSystemsList();
        }

        /// <summary>
        /// Enters edit mode, which may prompt for local admin, and opens the popout window only if
        /// that succeeded.
        /// </summary>
        private void EditSystemConfiguration()
        {
            if (SwitchToEditMode())
                ExecutePopoutCommand();
        }

        /// <summary>
        /// Refreshes the working copy from the login manager and reloads without the shared list.
        /// RunAsync starts the load without awaiting it.
        /// </summary>
        private void OnConfigurationSaved(ConfigurationSavedMessage msg)
        {
            ConfigurationModel.CopyFrom(_loginManager.ConfigurationModel);
            LoadSystemsAsync(false).RunAsync();
        }

        /// <summary>
        /// Ignored unless multiple sites are used. A message port of -1 matches any port at that
        /// address; otherwise address and port must both match, and only the first match is
        /// updated.
        /// </summary>
        private void OnConnectionLost(ConnectionLostMessage msg)
        {
            if (!ConfigurationModel.UseMultipleSites)
                return;
            if (msg == null || string.IsNullOrEmpty(msg.IpAddress))
                return;
            SystemModel system = Systems.FirstOrDefault(s => (s.Address == msg.IpAddress && msg.Port == -1) || (s.Address == msg.IpAddress && s.Port == msg.Port));
            if (system != null)
                system.ConnectionStatus = SystemConnectionState.ConnectionLost;
            else 
                Log.Warn("Error locating system with Address " + msg.IpAddress + ".");

        }

        private void OnConnectionReestablished(ConnectionReestablishedMessage msg)
        {
            if (!ConfigurationModel.UseMultipleSites)
                return;
            if (msg == null)
                return;
            foreach (var system in msg.Systems)
            {
                // Each reported system is matched by address and port; a system with no match is
                // logged and skipped.
                SystemModel dgridSystem = Systems.FirstOrDefault(s => s.Address.Equals(system.Address) && s.Port == system.Port);
                if (dgridSystem == null)
                {
                    Log.Warn("Error locating system with Address " + system.Address + ".");
                    continue;
                }
                dgridSystem.ConnectionStatus = SystemConnectionState.Connected;
            }
        }

        #endregion System list events

        #region Panel commands

        private bool CanExecuteRefreshSystemListCommand()
        {
            // Refresh is blocked while loading and while editing, because a shared-list reload
            // replaces the working copy's sites and would discard the edits.
            return string.IsNullOrEmpty(LoadingText) && !IsInEditMode;
        }
         
        private void ExecuteRefreshSystemListCommand()
        {
            // Uses the default reload of true, so the shared list is fetched again.
            LoadSystemsAsync().RunAsync();
        }

        private void ExecutePopoutCommand()
        {
            // Passes this instance, so the popout window works on the same Systems, filter and
            // edit state.
            _globalWindowManager.LaunchEnhancedSystemsListWindow(this);
        }

        #endregion Panel commands

        #region System list commands

        private bool CanExecuteEditSystemListCommand()
        {
            return CanUserEditSystemsList();
        }

        private void ExecuteEditSystemListCommand()
        {
            SwitchToEditMode();
        }

        private bool CanExecuteEditSystemCommand(SystemModel system)
        {
            return system != null;
        }

        private void ExecuteEditSystemCommand(SystemModel system)
        {
            // The site is found by server address only; if no site matches, the edit is logged and
            // abandoned.
            var model = GetSystemConfigurationModel(system);

            if (model == null)
            {
                Log.Debug("Unable to find the system configuration model for " + system.Name);
                return;
            }
            // Unity parameter overrides are matched by constructor parameter name, so these
            // strings must match the edit view model's constructor.
            var configOverride = new ParameterOverride("systemConfigurationModelToEdit", model);

            var config = new ParameterOverride("configurationModel", ConfigurationModel);

            var systemVM = Dranetia.Phoenix.UI.ViewModel.ViewModelLocator.LocateViewModel<EditSystemConnectionViewModel>(configOverride, config);

            systemVM.UserCanCancelChanges = false;

            LaunchConfigureSystemWindow(systemVM);
        }

        private void ExecuteAddSystemCommand()
        {
            var config = new ParameterOverride("configurationModel", ConfigurationModel);

            var systemVM = Dranetia.Phoenix.UI.ViewModel.ViewModelLocator.LocateViewModel<AddSystemConnectionViewModel>(config);

            LaunchConfigureSystemWindow(systemVM);
        }

        private void LaunchConfigureSystemWindow(ConfigureSystemConnectionWindowViewModel viewModel)
        {
            
            // Only a dialog result of true reloads and marks the list dirty; false or null leaves
            // everything unchanged.
            if (_globalWindowManager.ShowConfigureSystemConnectionWindow(viewModel) == true)
            {

                LoadSystemsAsync(false).RunAsync();
                IsDirty = true;
            }
        }

        private bool CanExecuteDeleteSystemCommand(SystemModel system)
        {
            return system != null;
        }

        private void ExecuteDeleteSystemCommand(SystemModel system)
        {
            // DeleteSystem runs only from the OK button's command; Cancel closes the dialog
            // without deleting.
            _globalWindowManager.ShowConfirmationDialog(
                new ConfirmationDialogViewModel(
                    PhoenixStrings.DeleteSiteTitle,
                    PhoenixStrings.SingleSiteDeletePromptMessage,
                    new DialogButtonModel[]
                    {
                        new DialogButtonCancel(PhoenixStrings.CancelButton),
                        new DialogButtonDefault(PhoenixStrings.OkButton, new StrongActionRelayCommand(() =>
                        {
                            DeleteSystem(system);
                        }))
                    }
                ));
            IsDirty = true;
        }

        /// <summary>
        /// The site is removed from the working copy by its SystemConfig reference, and the reload
        /// then finds the system's key unmatched. LoadSystemsAsync therefore removes it,
        /// disconnecting it first if it is connected.
        /// </summary>
        private void DeleteSystem(SystemModel system)
        {
            
            //Go to the other logged in monitor and make sure to connect
            if (system.ConnectionStatus == SystemConnectionState.Connected)
            {
                var oldSiteConfig = _loginManager.ConfigurationModel.Sites.FirstOrDefault(s => s.MatchesSystemModel(system));

                if (oldSiteConfig != null)
                {
                    oldSiteConfig.ConnectAutomatically = true;
                }
            }

            ConfigurationModel.Sites.Remove(system.SystemConfig); 
            LoadSystemsAsync(false).RunAsync();
        }

        /// <summary>
        /// Reverts the working copy, then leaves edit mode. When modal, it sets the dialog result
        /// to false and closes the window. Errors are logged instead of thrown.
        /// </summary>
        private async Task ExecuteCancelEditCommand(ICloseable window)
        {
            try
            {
                await CancelEditAsync();

                SwitchFromEditMode();
                SetDialogResultIfNeeded(window, false);

                if (UseModalEditMode)
                {
                    UseModalEditMode = false;
                    window?.Close();
                }
            }
            catch (Exception ex)
            {
                Log.Error("Error occurred while try to revert changes to Systems list", ex);
            }
        }

        private async Task CancelEditAsync()
        {
            // Recopying from the login manager drops every unsaved edit. The full reload that
            // follows rebuilds Systems from it, including the shared list.
            ConfigurationModel.CopyFrom(_loginManager.ConfigurationModel);
            await LoadSystemsAsync();
            IsDirty = false;
        }

        private bool CanExecuteSaveEditCommand(ICloseable window)
        {
            return IsDirty;
        }

        /// <summary>
        /// Edit mode is left before saving. IsDirty is cleared before the reload, and the reload
        /// includes the shared list, so Systems reflects what was saved.
        /// </summary>
        private async Task ExecuteSaveEditCommand(ICloseable window)
        {
            SwitchFromEditMode();
            await SaveEditAsync();
            IsDirty = false;
            await LoadSystemsAsync();
            SetDialogResultIfNeeded(window, true);

            if (UseModalEditMode)
            {
                UseModalEditMode = false;
                window?.Close();
            }
        }

        private async Task SaveEditAsync()
        {
            // The login manager always receives the configuration. The shared list is written only
            // when one is in use, and a failed write offers an export instead.
            _loginManager.SaveConfiguration(ConfigurationModel);

            if (ConfigurationModel.UseSharedSystemConfigList)
            {
                var result = await SharedSystemsConfigurationHelper.SavedSharedSystemsList(ConfigurationModel.Sites.ToList(), ConfigurationModel.SharedSystemsConfigPath);
                if (!result)
                {
                    HandleSaveSharedConfigError();
                }
            }
        }

        /// <summary>
        /// Does nothing outside edit mode. When there are unsaved changes, the user chooses to save
        /// or discard; the dialog result is set before the save or revert runs.
        /// </summary>
        private async Task ExecuteCloseWindowCommand(ICloseable window)
        {
            if (IsInEditMode)
            {
                if (IsDirty)
                {
                    var prompt = new ConfirmationDialogViewModel(
                        PhoenixStrings.SaveChangesHeader,
                        PhoenixStrings.SaveChangesToSystemsListMessage,
                        new DialogButtonModel[] { new DialogButtonCancel(PhoenixStrings.DoNotSaveLabel),
                                new DialogButtonDefault(PhoenixStrings.SaveChanges) });

                    if (_globalWindowManager.ShowConfirmationDialog(prompt) == true)
                    {
                        SetDialogResultIfNeeded(window, true);
                        await SaveEditAsync();
                    }
                    else
                    {
                        SetDialogResultIfNeeded(window, false);
                        await CancelEditAsync();
                    }
                    IsDirty = false;
                }

                SwitchFromEditMode();
            }
        }

        private void SetDialogResultIfNeeded(ICloseable window, bool result)
        {
            // A dialog result is set only for a window opened in modal edit mode.
            if (window != null && UseModalEditMode)
            {
                window.DialogResult = result;
            }
        }

        #endregion System list commands

        #region Export/Import Systems list commands

        private void ExecuteExportSystemsCommand()
        {
            // The export window receives the working copy and the current edit-mode flag through
            // named constructor overrides.
            var configOverride = new ParameterOverride("modelToExport", ConfigurationModel);
            var modeOverride = new ParameterOverride("isInEditMode", IsInEditMode);

            var systemVM = Dranetia.Phoenix.UI.ViewModel.ViewModelLocator.LocateViewModel<ExportSystemListWindowViewModel>(configOverride, modeOverride);

            _globalWindowManager.ShowExportSiteListWindow(systemVM);
        }

        private async Task ExecuteImportSystemsCommand()
        {
            var configOverride = new ParameterOverride("modelToImportInto", ConfigurationModel);

            var systemVM = Dranetia.Phoenix.UI.ViewModel.ViewModelLocator.LocateViewModel<ImportSystemListWindowViewModel>(configOverride);

            // Only a confirmed import marks the list dirty and reloads without the shared list, so
            // imported sites in the working copy become systems.
            if (_globalWindowManager.ShowImportSiteListWindow(systemVM))
            {
                IsDirty = true;
                await LoadSystemsAsync(false);
            }
        }

        private void HandleSaveSharedConfigError()
        {
            // If the user accepts the warning, the same export window used by ExportSystemsCommand
            // is opened for the working copy.
            if (_globalWindowManager.ShowSaveSharedMasterListConfigurationWarning())
            {
                var configOverride = new ParameterOverride("modelToExport", ConfigurationModel);
                var modeOverride = new ParameterOverride("isInEditMode", IsInEditMode);

                var systemVM = Dranetia.Phoenix.UI.ViewModel.ViewModelLocator.LocateViewModel<ExportSystemListWindowViewModel>(configOverride, modeOverride);

                _globalWindowManager.ShowExportSiteListWindow(systemVM);
            }
        }

        #endregion Export/Import Systems list commands

        #region Connect/Disconnect methods

        //Userinitiated is if the user clicked something specific that caused this. Changes behvior if rejected credentials.
        private async Task ConnectToSystem(SystemModel system, bool userInitiated)
        {
            // Applies the site's SSO flag, gets credentials (prompting if needed), connects, and
            // may retry once with a forced prompt. It then clears temporary credentials and starts
            // a time check. A cancelled prompt leaves the system as ConnectionFailed.
            try
            {
                // Sites are matched on address only. If no site has this address, sysConfig is
                // null and the system keeps its current SSO setting.
                var sysConfig = _loginManager.ConfigurationModel.Sites.Where(s=>s.ServerAddress == system.Address).FirstOrDefault();
                system.UseSingleSignOn = sysConfig?.UseSingleSignOn ?? system.UseSingleSignOn;
                // Returns true when the prompt supplied temporary credentials. Throws
                // OperationCanceledException if the prompt is cancelled, which the catch below
                // handles.
                var usingTempCredentials = PromptForPasswordIfNeeded(system);
                // Saved session credentials override anything prompted or stored. Without them,
                // no-credentials mode only requests an SSO ticket for systems that use single
                // sign-on.
                if (IsMsaNoCredentialsModeEnabled && UseSavedMsaCredentials)
                {
                    system.Username = MsaSavedUsername;
                    system.Password = MsaSavedPassword;
                }
                else if (IsMsaNoCredentialsModeEnabled)
                {
                    if (system.UseSingleSignOn == true)
                        system.SSOTicket = _singleSignOnService.GetSSOTicket(system);
                }
                await _connectionManager.Connect(system, true);

                switch (system.ConnectionStatus)
                {
                    //Connected Success!
                    case SystemConnectionState.Connected:
                    // A degraded connection counts as success and skips the retry.
                    case SystemConnectionState.ConnectedDegraded:
                        break;

                    default:
                        //Try again if we did NOT attempt from user action.
                        if (userInitiated && !usingTempCredentials)
                        {
                            // Saved credentials are dropped so the forced prompt is actually
                            // shown; this retry runs only for a user-initiated attempt that used
                            // stored credentials.
                            UseSavedMsaCredentials = false;
                            usingTempCredentials = PromptForPasswordIfNeeded(system, forcePrompt:true);
                            await _connectionManager.Connect(system, true);
                        }
                        break;
                }

                // Temporary credentials are wiped after the attempt, whatever the outcome; in
                // no-credentials mode the saved session credentials are put back on the system.
                if (usingTempCredentials)
                {
                    system.ClearCredentials();
                    if (IsMsaNoCredentialsModeEnabled)
                    {
                        UseSavedMsaCredentials = true;
                        system.Username = MsaSavedUsername;
                        system.Password = MsaSavedPassword;
                    }
                }
                else if( system.ConnectionStatus == SystemConnectionState.ConnectionLost 
                    || system.ConnectionStatus == SystemConnectionState.ConnectionFailed)
                {
                    system.ClearCredentials();
                }

                //Must check all systems for time sync errors at the end because no time sync checking in 
                //Services anymore.
                CheckAllSystemsTime();
                
            }
            catch (OperationCanceledException)
            {
                //Do NOT mark the system as Disconnected or Connection Lost. That makes it auto-try to connect again, but we don't want this.
                system.ConnectionStatus = SystemConnectionState.ConnectionFailed;
            }
        }

        

        /// <summary>
        /// Always followed by a time check, since a disconnect can leave every auto-connecting
        /// system settled.
        /// </summary>
        private async Task DisconnectFromSystem(SystemModel system)
        {
            await _connectionManager.Disconnect(system);

            CheckAllSystemsTime();
        }

        private void CheckAllSystemsTime()
        {
            // Example: with two auto-connecting systems, one still Disconnected, nothing is
            // emitted; once both are Connected a value is emitted, and the throttle runs the check
            // 4 s later.
            if (!Systems.Any(s => s.ConnectAutomatically &&
                (s.ConnectionStatus == SystemConnectionState.Disconnected || s.ConnectionStatus == SystemConnectionState.ConnectedDegraded)))
            {
                _systemConnectedSubject.OnNext(true);
            }
        }
        /// <summary>
        /// Returns true only when the credentials it set are temporary. It returns false when no
        /// prompt was needed or the entered credentials became the saved session credentials.
        /// </summary>
        public bool PromptForPasswordIfNeeded(SystemModel system, bool forcePrompt = false)
        {
            // && binds tighter than ||, so this reads ((SSO unset and a credential missing) or
            // forcePrompt) and not using saved credentials. A forced prompt is still skipped while
            // saved credentials are in use.
            if ((!system.UseSingleSignOn.HasValue && (system.Username.IsNullOrEmpty() || system.Password.IsNullOrEmpty())  || forcePrompt) && !UseSavedMsaCredentials)
            {
                var parameters = new ParameterOverride("serverAddress", system.Address);
                var credentialsVM = Dranetia.Phoenix.UI.ViewModel.ViewModelLocator.LocateViewModel<UserCredentialsWindowViewModel>(parameters);

                // In no-credentials mode, with a system already connected and no SSO site
                // configured, the dialog opens with its credentials marked invalid.
                if (IsMsaNoCredentialsModeEnabled && ConnectedSystemCount > 0 && !IsSSOSet)
                {
                    credentialsVM.IsCredentialValid = false;
                }

                var prompted = _globalWindowManager.ShowUserCredentialsDialog(credentialsVM);

                // Any result other than true marks the system ConnectionFailed and throws
                // OperationCanceledException, which ConnectToSystem catches.
                if (prompted != true || prompted == null)
                {
                    system.ConnectionStatus = SystemConnectionState.ConnectionFailed;
                    throw new OperationCanceledException();
                }

                //For msa with no creds SSO Must initialize this here for single-site initialization.
                var sso = credentialsVM.UseSingleSignOn;
                system.UseSingleSignOn = sso;
                system.SSOTicket = sso ? credentialsVM.SSOTicket : null;
                
                if(IsMsaNoCredentialsModeEnabled)
                {
                    // For the first connection, or when the user asks to save, the entered
                    // credentials become the session credentials. Only the username is broadcast,
                    // and false is returned so ConnectToSystem does not clear them.
                    if (ConnectedSystemCount == 0 || credentialsVM.SaveMsaCredentials)
                    {
                        UseSavedMsaCredentials = true;
                        MsaSavedUsername = credentialsVM.Username;
                        MsaSavedPassword = credentialsVM.Password;
                        _messenger.Send( new MsaCredentialsUpdatedMessage(MsaSavedUsername) );
                        system.Username = MsaSavedUsername;
                        system.Password = MsaSavedPassword;
                        return false;
                    }
                }
                system.Username = credentialsVM.Username;
                system.Password = credentialsVM.Password;

                return true;
            }
            return false;
        }

        
        /// <summary>
        /// Under the limit it returns true at once. Otherwise the warning lists the connected
        /// systems, a refusal returns false, and a confirmation disconnects the chosen systems
        /// before the limit is checked again. Example: limit 5, five connected, one chosen to
        /// disconnect; if that drops ConnectedSystemCount to 4, the result is true.
        /// </summary>
        private async Task<bool> CheckSystemLimit()
        {
            //If the limit is not exceeded just connect
            if (ConnectedSystemCount < SYSTEM_CONNECTION_LIMIT)
                return true;

            //Open up the warning window and add connected systems
            var viewModel = Dranetia.Phoenix.UI.ViewModel.ViewModelLocator.LocateViewModel<SystemLimitWarningWindowViewModel>();
            // Only Connected systems are listed, matching what ConnectedSystemCount counts.
            viewModel.ConnectedSystems.AddRange(Systems.Where(sys => sys.ConnectionStatus == SystemConnectionState.Connected));

            var result = _globalWindowManager.ShowSystemLimitWarningWindow(viewModel);

            //If ignored, abort the connection process
            if (!(result.HasValue && result.Value))
                return false;

            //Else disconnect from any systems the user selected and go through the cycle again
            foreach (var systemId in viewModel.DisconnectSystemIdList)
            {
                // Chosen IDs are matched to systems by SystemId; an ID with no matching system is
                // skipped.
                var system = Systems.FirstOrDefault(sys => sys.SystemId == systemId);
                if (system != null)
                    await DisconnectFromSystem(system);
            }

            //Check the limit again before connecting
            return (ConnectedSystemCount < SYSTEM_CONNECTION_LIMIT);
        }

        /// <summary>
        /// Unhooks removed systems and hooks added ones, so each system in the list reports its
        /// status changes to SystemPropertyChanged.
        /// </summary>
        private void SystemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    ((INotifyPropertyChanged)item).PropertyChanged -= SystemPropertyChanged;
                }
            }
            if (e.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    ((INotifyPropertyChanged)item).PropertyChanged += SystemPropertyChanged;
                }
            }
        }

        private void SystemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ConnectionStatus")
            {
                // Full recount on each status change, so the count stays correct however many
                // systems change.
                ConnectedSystemCount = Systems.Count(sys => sys.ConnectionStatus == SystemConnectionState.Connected);
            }
        }

        #endregion Connect/Disconnect methods

        #region Helper methods

        private bool HaveWriteAccess()
        {
            // A single shared file must itself be writeable; otherwise the shared folder is
            // checked.
            if (ConfigurationModel.UseSingleSharedConfigFile)
            {
                return new Dranetia.Phoenix.Common.Disk.FileIO().IsFileWriteable(ConfigurationModel.SharedSystemsConfigPath);
            }

            return new Dranetia.Phoenix.Common.Disk.FileIO().IsFolderWriteable(ConfigurationModel.SharedSystemsConfigPath);
        }

        private SystemConfigurationModel GetSystemConfigurationModel(SystemModel system)
        {
            // Matches by server address only, returning the first site at that address or null.
            return ConfigurationModel.Sites.FirstOrDefault(s => s.ServerAddress == system.Address);
        }

        private bool SwitchToEditMode()
        {
            // Already editing counts as success, and no admin prompt is shown again.
            if (IsInEditMode)
                return true;

            // Edit mode starts only if the login service's local-admin check passes.
            if (_userLoginService.PromptForLocalAdminIfNeeded())
            {
                IsInEditMode = true;
                return true;
            }

            return false;
        }

        private void SwitchFromEditMode()
        {
            if (!IsInEditMode)
                return;

            IsInEditMode = false;
        }

        private bool CanUserEditSystemsList()
        {
            // With no shared list, the local list is always editable; with one, editing depends on
            // write access to its path.
            return (!ConfigurationModel.UseSharedSystemConfigList) || (HaveWriteAccess());
        }

        #endregion Helper methods

        #region Filter methods

        private void SystemsList_ClearFilterText()
        {
            // Null clears the text, hides the clear button and schedules a refresh through the
            // FilterText setter.
            FilterText = null;
        }

        private void FilterCollection()
        {
            if (SystemsView != null)
            {
                SystemsView.Refresh();
            }
        }

        private void ExecuteUpdateCustomFieldFilters()
        {
            // Raises a change for CustomFieldNames without replacing the set, so bound columns
            // redraw, then refilters.
            NotifyPropertyChanged("CustomFieldNames");
            FilterCollection();
        }

        // Returns true if item is to be shown.
        private bool OnFilter(object item)
        {
            // Items that are not systems always stay visible.
            var system = item as SystemModel;
            if (system == null)
            {
                return true;
            }

            // Empty text or the hint string shows every system.
            if (FilterText.IsNullOrEmpty() || FilterText.Equals(PhoenixStrings.SystemsListFilterHint))
            {
                return true;
            }
            
            var ignoreCase = StringComparison.CurrentCultureIgnoreCase;

            // A null Name gives a null index, and null >= 0 is false, so the check falls through.
            // Example: filter "lab" matches a system named "Lab-02" case-insensitively.
            if (system.Name?.IndexOf(_filterText, ignoreCase) >= 0)
            {
                return true;
            }

            if (system.Address?.IndexOf(_filterText, ignoreCase) >= 0)
            {
                return true;
            }

            // Custom field values come from the matching site in the working copy, so a field
            // edited there is searchable before it is saved.
            var site = ConfigurationModel?.Sites?.FirstOrDefault(config => config.MatchesSystemModel(system));

            if (site != null)
            {
                foreach (var field in site.CustomFields)
                {
                    if (field.Value?.IndexOf(_filterText, ignoreCase) >= 0)
                    {
                        return true;
                    }
                }
            }

            // Shown only if the name, the address or a custom field value contains the filter
            // text.
            return false;
        }

        #endregion Filter methods
    }
}
