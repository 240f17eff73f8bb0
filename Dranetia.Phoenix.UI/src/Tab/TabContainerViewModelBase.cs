using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Caching;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Monitors;
using Dranetia.Phoenix.UI.Tab.Investigation;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Tab.TabMode;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using Dranetia.Phoenix.UI.Tucson.Core.Configuration;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Keyboard;
using Dranetia.Phoenix.UI.Util.Messages;
using Dranetia.Phoenix.UI.Util.Shutdown;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources.Custom;
using Unity;
using Unity.Resolution;

namespace Dranetia.Phoenix.UI.Tab
{
    public abstract class TabContainerViewModelBase : SeViewModelBase
    {
        //-----------------------------------------------------------------
        // MEMBER VARIABLES
        //-----------------------------------------------------------------
        #region Member Variables

        private readonly CancellationGate _gate = new CancellationGate(true);

        protected const string CellGridsMenuKey = "CellGridsMenu";
        protected const string NextTabParameter = "Next";
        protected const string PreviousTabParameter = "Previous";

        private ObservableCollection<TabViewModelBase> _tabViewModels = new ObservableCollection<TabViewModelBase>();
        protected readonly IWorkspaceManager _workspaceManager;
        protected readonly ITabLayoutManager _layoutManager;
        protected readonly IShutdownManager _shutdownManager;
        protected readonly IGlobalWindowManager _globalWindowManager;
        protected readonly ISecurityManager _securityManager;
        protected readonly IKeyboardShortcutManager _keyboardShortcutManager;
        protected readonly ILoginManager _loginManager;
        private readonly IViewModelFactory _viewModelFactory;
        private TabViewModelBase _loadedTabViewModel;
        protected PropertyObserver<TabViewModelBase> _selectedTabViewModelObserver;
        protected ISerCellGridDefinition _defaultNewTabLayout;
        protected IUnityContainer _container;
        private readonly ILocalMonitorServiceComponent _monitorManager;
        private bool _isTabWindowReady;
        private bool _isNewTabGalleryOpen;
        private bool _deferRefresh;
        private string _sharedDisplayName;
        private string _sharedDisplayNumber;
        private ObservableCollection<TabDefinitionModel> _newTabMenuLayouts;
        private ObservableCollection<TabDefinitionModel> _newTabMenuTabs;
        private object _selectedNewTabItem;
        private bool _isDropTarget;
        private string _sharedDisplayTitle;
        private double _top;
        private double _left;
        private bool _containsSelectedCell;
        private bool _showClearFilterButton;
        private bool _closeTabWindowRequested;

        private TabViewModelBase _selectedTabViewModel;
        public event SelectedTabDisplayNameChangedHandler SelectedTabDisplayNameChangedEvent;
        #endregion

        //-----------------------------------------------------------------
        // PUBLIC PROPERTIES Get and Set
        //-----------------------------------------------------------------
        #region Public Properties

        /// <summary>
        /// Gets or sets the window view model is displayed in.
        /// </summary>
        public ISerWindow ActiveWindow { get; set; }

        /// <summary>
        /// Get or Sets all loaded tabs
        /// </summary>
        public ObservableCollection<TabViewModelBase> TabViewModels { get { return _tabViewModels; } set { Set(ref _tabViewModels, value, false, "TabViewModels"); } }

        /// <summary>
        /// Get or sets the selected tab
        /// </summary>
        public TabViewModelBase SelectedTabViewModel
        {
            get { return _selectedTabViewModel; }
            set
            {
                // The setter does nothing when the same tab is assigned again, so reselecting a
                // tab never causes an unload and reload.
                if (_selectedTabViewModel != value)
                {
                    NotifyPropertyChanging("SelectedTabViewModel");
                    // Any maximized cell is restored on the outgoing tab before the field changes,
                    // so the restore acts on the tab being left.
                    ExitMaximizedCell(_selectedTabViewModel as TabViewModel);
                    _selectedTabViewModel = value;
                    
                    // Explicitly set Shared Display Title on tab select, but only if the selected tab is changing
                    if (IsSharedDisplayMode && value != null)
                    {
                        SetSharedDisplayTitle(value);
                    }

                    NotifyPropertyChanged("SelectedTabViewModel");
                    // Started without awaiting; the gate in SelectedTabViewModelChanged orders
                    // overlapping selections.
                    SelectedTabViewModelChanged(value).RunAsync();
                }
            }
        }

        private static void ExitMaximizedCell(TabViewModel tabViewModel)
        {
            // If there's a cell currently in maximized mode, leaving the tab restores that cell
            if (tabViewModel != null && tabViewModel.CheckIsMaximizedCellActivated())
            {
                tabViewModel.GetMaximizedCellViewModel().MaximizeCellCommand.Execute(null);
            }
        }

        private void ExecuteSelectedTabChanging()
        {
            ExitMaximizedCell(SelectedTabViewModel as TabViewModel);
        }

        /// <summary>
        /// Tab switches are serialized through the gate: each call waits up to ten seconds for the
        /// previous switch to finish, and the gate is reopened in the finally block on every path,
        /// including failures, so one bad tab cannot block later switches.
        /// </summary>
        private async Task SelectedTabViewModelChanged(TabViewModelBase newlySelectedTab)
        {
            CancellationToken token;

            try
            {
                // If the wait times out or a newer call replaces this one, the exception is
                // swallowed and the switch is dropped. The newer call loads the tab that is
                // current by then.
                token = await _gate.WaitForGateToOpen(TimeSpan.FromSeconds(10), false);
            }
            catch (Exception)
            {
                Log.Debug("Timed out or superceded by subsequent call");
                return;
            }

            try
            {
                // The previously loaded tab is always unloaded before anything else. An unload
                // failure is only logged, so the old tab is still released and its DisplayName
                // handler is still removed.
                if (_loadedTabViewModel != null)
                {
                    try
                    {
                        await _loadedTabViewModel.UnloadTabAsync();
                    }
                    catch (Exception ex) 
                    {
                        Log.Error("Failed to properly unload tab " + _loadedTabViewModel.DisplayName, ex);
                    }

                    _selectedTabViewModelObserver?.UnregisterHandler(x => x.DisplayName);
                    _loadedTabViewModel = null;
                }

                // A cancelled token means a later selection is already queued. Returning after the
                // unload leaves nothing loaded for that later call to clean up.
                if (token.IsCancellationRequested) 
                {
                    return;
                }

                if (newlySelectedTab == null)
                {
                    // A null selection only clears the window index and loads nothing.
                    ActiveWindow.SelectedTabIndex = -1;
                } 
                else
                {
                    // Before the window is ready, the tab is selected but not loaded. Setting
                    // IsTabWindowReady runs this method again with the current selection, and that
                    // call does the deferred load.
                    if (IsTabWindowReady)
                    {
                        _loadedTabViewModel = newlySelectedTab;
                        // The load runs without being awaited, so the gate opens as soon as the
                        // load has started, not when it finishes.
                        _loadedTabViewModel.LoadTabAsync().RunAsync();

                        // The window index is taken after the load starts, from the tab's current
                        // position in TabViewModels, so it follows any earlier insert or remove.
                        ActiveWindow.SelectedTabIndex = TabViewModels.IndexOf(_loadedTabViewModel);
                        Messenger.Default.Send(new SelectedTabChangedMessage(_loadedTabViewModel));

                        // Listen to the loaded tab for more property changes
                        _selectedTabViewModelObserver = new PropertyObserver<TabViewModelBase>(_loadedTabViewModel)
                            .RegisterHandler(x => x.DisplayName, x => DisplayNameChanged());

                        // The CollapseSpaceBetweenCells value is read from the selected tab, so it
                        // has to be raised again once that tab is loaded.
                        NotifyPropertyChanged("CollapseSpaceBetweenCells");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("Failed to switch tabs", ex);
            }
            finally
            {
                _gate.OpenGate();
            }
        }


        /// <summary>
        /// Property to indicate when the tabs window is ready for tabs to be loaded or unloaded.
        /// </summary>
        public bool IsTabWindowReady
        {
            get { return _isTabWindowReady; }
            set
            {
                if (_isTabWindowReady != value)
                {
                    _isTabWindowReady = value;
                    // Both true and false run the switch logic again. With false, the current tab
                    // is unloaded and nothing is loaded in its place.
                    SelectedTabViewModelChanged(SelectedTabViewModel).RunAsync();
                }
            }
        }

        /// <summary>
        /// Items referencing predefined and user defined cell grid layouts, built from the cellgrid definitions.
        /// </summary>
        public ObservableCollection<TabDefinitionModel> NewTabMenuLayouts
        {
            get
            {
                // Built once, on first read, from the layout manager. Later changes to the layouts
                // are not picked up until the field is replaced.
                if (_newTabMenuLayouts == null)
                {
                    NewTabMenuLayouts = new ObservableCollection<TabDefinitionModel>(_layoutManager.GetNewTabDefinitionsList());
                }
                return _newTabMenuLayouts;
            }

            private set
            {
                Set(ref _newTabMenuLayouts, value, false, "NewTabMenuLayouts");
            }
        }

        /// <summary>
        /// Items referencing predefined and user defined tabs.
        /// </summary>
        public ObservableCollection<TabDefinitionModel> NewTabMenuTabs
        {
            get
            {
                if (_newTabMenuTabs == null)
                {
                    // Also built lazily. ReceiveWorkspaceManagerReloadedMessage sets the field
                    // back to null so the next read rebuilds it with fresh definitions, grouping
                    // and filter.
                    _newTabMenuTabs = CreateNewTabMenuTabs();
                }

                return _newTabMenuTabs;
            }
        }

        public bool IsNewTabGalleryOpen
        {
            get => _isNewTabGalleryOpen;
            set
            {
                Set(ref _isNewTabGalleryOpen, value, false, "IsNewTabGalleryOpen");
                if (_isNewTabGalleryOpen)
                {
                    // Opening the gallery reloads workspaces and tabs without waiting. The menu is
                    // refreshed through the reload message and the notification once the reload
                    // finishes.
                    OnNewTabGalleryOpened().RunAsync();
                }
            }
        }

        public object SelectedNewTabItem
        {
            get => _selectedNewTabItem;
            set => Set(ref _selectedNewTabItem, value, false, "SelectedNewTabItem");
        }

        /// <summary>
        /// Command to create a new tab from the selected menu item.
        /// </summary>
        public RelayCommand<TabDefinitionModel> NewTabCommand { get; private set; }

        /// <summary>
        /// Shows the "I'm a Drop Target" hint
        /// </summary>
        public bool IsDropTarget
        {
            get { return _isDropTarget; }
            set { Set(ref _isDropTarget, value, false, "IsDropTarget"); }
        }

        /// <summary>
        /// Represents the drag/drop target; if -1, there is no target.
        /// </summary>
        private int _dropIndex = -1;

        public int DropIndex
        {
            get { return _dropIndex; }
            set { Set(ref _dropIndex, value, false, "DropIndex"); }
        }

        /// <summary>
        /// Property to indicate if the workstation is in shared display mode
        /// </summary>
        public bool IsSharedDisplayMode
        {
            get { return _globalWindowManager.IsSharedDisplayMode; }
        }

        /// <summary>
        /// Title to display when in shared display mode
        /// </summary>
        public string SharedDisplayTitle
        {
            get { return _sharedDisplayTitle; }
            set { Set(ref _sharedDisplayTitle, value, false, "SharedDisplayTitle"); }
        }

        public double Top
        {
            get { return _top; }
            set { Set(ref _top, value, false, "Top"); }
        }

        public double Left
        {
            get { return _left; }
            set { Set(ref _left, value, false, "Left"); }
        }

        public bool ContainsSelectedCell
        {
            get { return _containsSelectedCell; }
            set { Set(ref _containsSelectedCell, value, false, "ContainsSelectedCell"); }
        }

        public string FilterText
        {
            get { return _workspaceManager.AddNewTabListFilter.FilterText; }
            set
            {
                // Setting the same value again returns early, so the view is not refreshed a
                // second time.
                if (_workspaceManager.AddNewTabListFilter.FilterText == value)
                {
                    return;
                }

                _workspaceManager.AddNewTabListFilter.FilterText = value;

                // The hint text counts as empty, so the clear button stays hidden while the hint
                // is shown.
                ShowClearFilterButton = !string.IsNullOrEmpty(_workspaceManager.AddNewTabListFilter.FilterText) &&
                                        !string.Equals(_workspaceManager.AddNewTabListFilter.FilterText, PhoenixStrings.TabNameFilterHint);

                NotifyPropertyChanged("FilterText");

                // FilterCollection skips the refresh while _deferRefresh is set, so
                // ClearAllFilters can reset the filter and refresh only once.
                FilterCollection();
            }
        }

        public bool ShowClearFilterButton
        {
            get => _showClearFilterButton;
            set => Set(ref _showClearFilterButton, value, false, "ShowClearFilterButton");
        }

        /// <summary>
        /// Returns whether or not the selected tab collapses the space between its cells.
        /// </summary>
        public bool CollapseSpaceBetweenCells => (SelectedTabViewModel as TabViewModel)?.CollapseSpaceBetweenCells ?? false;

        public RelayCommand<object> CloseTabCommand { get; private set; }

        public RelayCommand MaximizeCellCommand { get; private set; }

        public RelayCommand SelectedTabViewModelChangingCommand { get; }
        public RelayCommand ClearFilterTextCommand { get; private set; }
        public ICommand LoadedCommand { get; }

        #endregion Public Properties

        //-----------------------------------------------------------------
        // CONSTRUCTORS
        //-----------------------------------------------------------------
        #region Constructors

        public TabContainerViewModelBase(ViewModelContext viewModelContext,
                                            IWorkspaceManager workspaceManager,
                                            ITabLayoutManager layoutManager,
                                            IShutdownManager shutdownManager,
                                            IGlobalWindowManager globalWindowManager,
                                            IUnityContainer container,
                                            ISecurityManager securityManager,
                                            IKeyboardShortcutManager keyboardShortcutManager,
                                            ILoginManager loginManager,
                                            IViewModelFactory viewModelFactory, 
                                            ILocalMonitorServiceComponent monitorManager) : base(viewModelContext)
        {
            _container = container;
            // ActiveWindow may be null. CreateTabViewModels and ChangeLayout check for that, and
            // then no tabs are built.
            ActiveWindow = Context.GetParam<ISerWindow>("serWindow");
            _workspaceManager = workspaceManager;
            _layoutManager = layoutManager;
            _shutdownManager = shutdownManager;
            _globalWindowManager = globalWindowManager;
            _securityManager = securityManager;
            _keyboardShortcutManager = keyboardShortcutManager;
            _loginManager = loginManager;
            _viewModelFactory = viewModelFactory;
            // Default to the 2x2 layout in case something goes wrong
            _defaultNewTabLayout = _layoutManager.FourUpLayout;

            NewTabCommand = new RelayCommand<TabDefinitionModel>(ExecuteNewTabCommand, CanExecuteNewTabCommand);
            CloseTabCommand = new RelayCommand<object>(ExecuteCloseTabCommand);
            MaximizeCellCommand = new RelayCommand(ExecuteMaximizeCellCommand);
            SelectedTabViewModelChangingCommand = new RelayCommand(ExecuteSelectedTabChanging);

            ClearFilterTextCommand = new RelayCommand(ExecuteClearFilterTextCommand);
            LoadedCommand = new RelayCommand(ExecuteLoadedCommand);

            // Register for change layout
            Messenger.Default.Register<ChangeLayoutMessage>(ActiveWindow, ChangeLayout);

            // Register to close a tab when requested
            Messenger.Default.Register<CloseTabMessage>(this, CloseTab);

            Messenger.Default.Register<TabSavedMessage>(this, SavedTab);
            Messenger.Default.Register<WorkspaceManagerReLoadedMessage>(this, ReceiveWorkspaceManagerReloadedMessage);
            Messenger.Default.Register<CellSelectedMessage>(this, ReceiveCellSelectedMessage);
            _monitorManager = monitorManager;

            // Tabs must exist before the saved index can be restored below.
            CreateTabViewModels();

            // Set the current selected tab view model from the saved tab in the workspace
            if (ActiveWindow != null && TabViewModels.IsValidIndex(ActiveWindow.SelectedTabIndex))
            {
                // The saved index is used only when it is valid for the rebuilt list. Tabs skipped
                // during creation (a null view model, or investigation tabs without playback
                // permission) can shift or invalidate it.
                SelectedTabViewModel = TabViewModels[ActiveWindow.SelectedTabIndex];
            }
            else
            {
                // Default to the first tab
                SelectedTabViewModel = TabViewModels.FirstOrDefault();
            }

            // This mirrors the FilterText setter, because a filter value kept in the workspace
            // manager does not pass through that setter.
            ShowClearFilterButton = !string.IsNullOrEmpty(FilterText) && !string.Equals(FilterText, PhoenixStrings.TabNameFilterHint);
        }

        #endregion // Constructors

        /// <summary>
        /// Tells the container that the display name has been changed
        /// </summary>
        protected void DisplayNameChanged()
        {
            var handler = this.SelectedTabDisplayNameChangedEvent;
            if (handler != null)
            {
                handler();
            }
        }

        /// <summary>
        /// Creates tabs for each tab definition in the workspace
        /// </summary>
        private void CreateTabViewModels()
        {
            if (ActiveWindow == null)
            {
                return;
            }

            foreach (ISerTab tab in ActiveWindow.Tabs)
            {
                ViewModelContext viewModelContext = new ViewModelContext();
                viewModelContext.AddOrSetParam("serTab", tab);

                TabViewModelBase tabViewModel;
                // Without playback permission, an investigation tab falls through to the ordinary
                // tab factory instead of being dropped.
                if (tab.TabType == TabType.Investigation && _securityManager.Repository.HasPlaybackPermission())
                {
                    tabViewModel = _container.Resolve<InvestigationTabViewModel>(new ParameterOverride("viewModelContext", viewModelContext));
                }
                else if (tab.TabType == TabType.MapWall)
                {
                    tabViewModel = _viewModelFactory.CreateMonitorWallTabViewModel(tab);
                }
                else if (tab.TabType == TabType.TrafficXpert)
                {
                    tabViewModel = _viewModelFactory.CreateTrafficXpertTabViewModel(tab);
                }
                else
                {
                    tabViewModel = _viewModelFactory.CreateTabViewModel(tab);
                }

                // The factory may return null, and that tab is then left out. Its definition stays
                // in ActiveWindow.Tabs, so positions in the two lists can differ.
                if (tabViewModel != null)
                {
                    TabViewModels.Add(tabViewModel);
                }
            }
        }

        /// <summary>
        /// Clean up
        /// </summary>
        public override void Cleanup()
        {
            // The maximized cell is restored before the selected tab is unloaded.
            ExitMaximizedCell(SelectedTabViewModel as TabViewModel);

            foreach (TabViewModelBase tab in TabViewModels)
            {
                // The selected tab is the loaded one, so it goes through its unload path, which
                // runs without being awaited. Every other tab is only cleaned up.
                if (tab == SelectedTabViewModel)
                {
                    tab.UnloadTabAsync().RunAsync();
                }
                else
                {
                    tab.Cleanup();
                }
            }
            base.Cleanup();
        }

        /// <summary>
        /// Ensures the latest tab configurations are displayed by reloading the workspace manager when the
        /// new tab button is clicked and the menu is opened.
        /// </summary>
        private async Task OnNewTabGalleryOpened()
        {
            await _workspaceManager.ReloadWorkspacesAndTabsAsync();
            NotifyPropertyChanged("NewTabMenuTabs");
        }

        #region Tabs

        /// <summary>
        /// Remove the tab represented by the specified tab view model
        /// </summary>
        internal bool RemoveTab(TabViewModelBase tabViewModel, bool closeOnRemoveLast, bool resetSelectedTabViewModel = false)
        {
            // A tab that is not in this container returns false and changes nothing.
            int removedTabIndex = TabViewModels.IndexOf(tabViewModel);
            if (removedTabIndex == -1)
            {
                return false;
            }
            // The saved definition is removed first, so the workspace no longer lists the tab even
            // if the selection change below fails.
            ActiveWindow.Tabs.Remove(tabViewModel.TabDefinition.Tab);
            

            // Select another tab before removing the requested one, when there are multiple tabs
            if (TabViewModels.Count > 1)
            {
                // The neighbour is selected while the closing tab is still in the list, so the
                // indices are still correct. The next tab is preferred, or the previous one when
                // the last tab closes. Example: with 3 tabs, removing index 2 selects index 1, and
                // removing index 0 selects index 1.
                int tabToSelectIndex = removedTabIndex == TabViewModels.Count - 1 ? removedTabIndex - 1 : removedTabIndex + 1;
                SelectedTabViewModel = TabViewModels[tabToSelectIndex];
                return TabViewModels.Remove(tabViewModel);
            }
            else
            {
                bool removed = TabViewModels.Remove(tabViewModel);
                // Clearing the selection unloads the last tab through the gate. This happens only
                // when the window is about to close.
                if (closeOnRemoveLast && resetSelectedTabViewModel)
                {
                    SelectedTabViewModel = null;
                }

                // When the last tab is removed and closing is requested, both data contexts are
                // released before the window closes. Otherwise the window stays open with no tabs.
                if (closeOnRemoveLast)
                {
                    _globalWindowManager.ClearDataContext(ActiveWindow, tabViewModel);
                    _globalWindowManager.ClearDataContext(ActiveWindow, tabViewModel.TabModeViewModel);
                    CloseTabWindow();
                }
                return removed;
            }
        }

        public void CloseTabWindow()
        {
            CloseTabWindowRequested = true;

            // Close the window
            Messenger.Default.Send(new CloseSerWindowMessage(ActiveWindow));
        }

        public bool CloseTabWindowRequested
        {
            get => _closeTabWindowRequested;
            set => Set(ref _closeTabWindowRequested, value, false, "CloseTabWindowRequested");
        }

        /// <summary>
        /// Closes the appropriate tab
        /// </summary>
        /// <param name="closeTabMessage">The CloseTabMessge requesting the close.</param>
        private void CloseTab(CloseTabMessage closeTabMessage)
        {
            TabViewModelBase viewModel = closeTabMessage.Tab;
            int indexOfTabToClose = TabViewModels.IndexOf(viewModel);
            if (indexOfTabToClose >= 0)
            {
                // Cleanup runs only after a successful removal and only once, guarded by
                // IsCleanedUp.
                bool wasSelected = SelectedTabViewModel == viewModel;
                if (RemoveTab(viewModel, true, true))
                {
                    if (!viewModel.IsCleanedUp)
                    {
                        viewModel.Cleanup();
                    }

                    // In situations where the user attempts to close a selected monitor-wall tab that retained the quad
                    // split in single monitor mode, ensure that upon any successful tab closure, the monitor is placed in
                    // the full screen mode.
                    if (wasSelected)
                    {
                        Messenger.Default.Send(new UpdateMonitorsLayoutMessage());
                    }
                }
            }
        }

        private void SavedTab(TabSavedMessage msg)
        {
            // No longer needed since we are synchronized with the Workspace Manager
        }

        #endregion

        #region Business Logic
        private void ReceiveWorkspaceManagerReloadedMessage(WorkspaceManagerReLoadedMessage obj)
        {
            // Dropping the cached collection makes the next read of NewTabMenuTabs rebuild it,
            // with its own view, sort and filter.
            _newTabMenuTabs = null;    // Recreate menu items
            NotifyPropertyChanged("NewTabMenuTabs");
        }

        private void ReceiveCellSelectedMessage(CellSelectedMessage message)
        {
            TabViewModelBase parentTab = message.SelectedCell.TabViewModel;
            // A cell selected in another container's tab clears ContainsSelectedCell here.
            ContainsSelectedCell = TabViewModels.Contains(parentTab);

            // When in shared window mode, update window properties to match the currently selected tab
            if (IsSharedDisplayMode && ContainsSelectedCell)
            {
                SetSharedDisplayTitle(parentTab);
            }
        }

        private void SetSharedDisplayTitle(TabViewModelBase tabViewModel)
        {
            string workstationName = _globalWindowManager.WorkstationName;

            // The monitor config can be missing. The title then keeps the last monitor number that
            // was not empty.
            MonitorConfig config = _monitorManager.GetMonitorConfigForTabViewModel(tabViewModel);
            if (config is null)
            {
                Log.Debug($"Could not located monitor config for tab \"{tabViewModel.DisplayName}\".");
            }
            string monitorNumber = config?.MonitorNumberAsText;

            string tabDisplayName = tabViewModel.DisplayName;

            // Split the calculating of the title into two calculations so that we can store the display name and number
            // separately.  If the title is empty when invoked to display, that means the Monitor Number wasn't set for that
            // tab and we should display it based on the most recently used non-empty value.
            _sharedDisplayName = workstationName.HasValue() ? workstationName : _sharedDisplayName;
            _sharedDisplayNumber = monitorNumber.HasValue() ? monitorNumber : _sharedDisplayNumber;

            SharedDisplayTitle = _sharedDisplayNumber.HasValue() 
                ? _sharedDisplayName + " / " + _sharedDisplayNumber + " - " + tabDisplayName 
                : _sharedDisplayName + " - " + tabDisplayName;
        }

        private void ExecuteCloseTabCommand(object tab)
        {
            // This sends the window close message for the whole window, not for the single tab
            // passed in.
            Messenger.Default.Send(new CloseSerWindowMessage(ActiveWindow));
            Log.Debug(tab.ToString());
        }

        private bool CanExecuteNewTabCommand(TabDefinitionModel menuItem)
        {
            return true;
        }

        /// <summary>
        /// Tries to find the collaborative tab assocated with the tab definition.  Null is returned if not found.
        /// </summary>
        /// <param name="tabDefinition">The tab that will be created</param>
        public TabViewModel FindCollabTab( ITabDefinitionModel tabDefinition, bool matchOnDifferentTabInstance = false)
        {
            TabViewModel tabViewModelFound = null;
            if (tabDefinition == null)
            {
                return null;
            }

            // If the new tab will be collaborative then look for a collaborative tab
            if (tabDefinition.IsCollaborative)
            {
                // Search tabs for collaborative tab
                foreach (TabViewModel tabViewModel in TabViewModels.OfType<TabViewModel>())
                {
                    // Found, active, collaborative tab that matches
                    if (tabViewModel.TabDefinition.IsCollaborative && tabDefinition.TabID == tabViewModel.TabDefinition.TabID)
                    {
                        // With matchOnDifferentTabInstance set, a tab with the same instance id is
                        // skipped, so only another open copy of the same collaborative tab is
                        // returned.
                        if (!matchOnDifferentTabInstance || tabDefinition.TabInstanceId != tabViewModel.TabDefinition.TabInstanceId)
                        {
                            tabViewModelFound = tabViewModel;
                            break;
                        }
                    }
                }
            }

            return tabViewModelFound;
        }

        /// <summary>
        /// Queues up a request to Create a new TabViewModel.  The shutdown manager will
        /// signal back to finish the process.
        /// </summary>
        private void ExecuteNewTabCommand(TabDefinitionModel menuItem)
        {
            // The tab is created only after the shutdown manager reports success for releasing the
            // current tab. The callback may run later, not inside this call.
            _shutdownManager.RequestClose(SelectedTabViewModel, (Success) =>
            {
            if (Success)
            {
                TabViewModelBase newTabViewModel = CreateNewTab(menuItem);
                if (newTabViewModel != null)
                {
                    SelectedTabViewModel = newTabViewModel;
                }
            }
            });
        }

        /// <summary>
        /// Creates a new tab view model
        /// </summary>
        /// <returns>A tab view model if a tab was created.  Null if no tab could be created.</returns>
        private TabViewModelBase CreateNewTab(ITabDefinitionModel menuItem, int index = -1, ISerPlaybackState playbackState = null)
        {
            // If a matching collaborative tab is open, it is selected and null is returned.
            // Callers treat null as "nothing new created" and do not select again.
            TabViewModel collabTabViewModel = FindCollabTab(menuItem);
            if (collabTabViewModel != null)
            {
                // Just select the tab
                SelectedTabViewModel = collabTabViewModel;
                return null;
            }

            // In shared display mode, remove all existing tabs before creating the new one
            if (_globalWindowManager.IsSharedDisplayMode)
            {
                foreach (TabViewModel tab in TabViewModels.WhereNotNull().ToList())
                {               
                    // Do not close the Window and do not set last tab to be the selected tab
                    RemoveTab(tab, false, false);
                }
            }

            // Get the index of the currently selected tab
            int currentSelectedTabIndex = TabViewModels.IndexOf(SelectedTabViewModel);

            // Insert at the requested index, or right after the selected tab
            int tabIndex = (index >= 0) ? index : currentSelectedTabIndex + 1;
            ViewModelContext viewModelContext = new ViewModelContext();

            // Default to 2x2
            if (menuItem == null)
            {
                // If no "Tab2x2" definition exists, menuItem stays null and Clone will throw.
                menuItem = _workspaceManager.PredefinedLayoutDefinitions.FirstOrDefault(layoutDef => layoutDef.LayoutID == "Tab2x2");
            }
            // A clone is used so the new tab never changes the menu entry it came from.
            TabDefinitionModel newTabDefinition = menuItem.Clone() as TabDefinitionModel;
            viewModelContext.AddOrSetParam("tabDefinition", newTabDefinition);

            if (playbackState != null)
            {
                viewModelContext.AddOrSetParam("playbackState", playbackState);
            }

            // Setting to null causes the selected item back to empty prompt
            SelectedNewTabItem = null;

            TabViewModelBase tabViewModel;
            switch (menuItem.TabType)
            {
                case TabType.Investigation:
                    tabViewModel = _container.Resolve<InvestigationTabViewModel>(new ParameterOverride("viewModelContext", viewModelContext)); 
                    break;
                case TabType.MapWall:
                    tabViewModel = _viewModelFactory.CreateMonitorWallTabViewModel(newTabDefinition);
                    break;
                case TabType.TrafficXpert:
                    tabViewModel = _viewModelFactory.CreateTrafficXpertTabViewModel(newTabDefinition);
                    break;
                default:
                    tabViewModel = _viewModelFactory.CreateTabViewModel(newTabDefinition, playbackState);
                    break;
            }
            
            // The view model and its definition are inserted at the same index so the two lists
            // stay in step. An index larger than the count throws.
            TabViewModels.Insert(tabIndex, tabViewModel);
            ActiveWindow.Tabs.Insert(tabIndex, tabViewModel.TabDefinition.Tab);

            Messenger.Default.Send(new NewTabMessage(tabViewModel));

            return tabViewModel;
        }

        public TabViewModelBase AddTab(IEnumerable<ISerDataSource> dataSources, ISerCellGridDefinition layout = null,
            TabCellsPlaybackState playbackState = null)
        {
            if (layout == null)
            {
                layout = _defaultNewTabLayout;
            }

            TabDefinitionModel tabDefinitionModel = new TabDefinitionModel(_workspaceManager.CreateTab(layout), layout,
                _workspaceManager.CurrentUser, _securityManager, _workspaceManager, _keyboardShortcutManager, _loginManager);
            // Data sources beyond the number of cells in the layout are ignored. Cells left over
            // stay as the layout created them.
            var cameraDataSources = dataSources.Take(tabDefinitionModel.Tab.Cells.Count)
                .ToList();

            for (int i = 0; i < cameraDataSources.Count; i++)
            {
                ISerCell cell = tabDefinitionModel.Tab.Cells[i];
                cell.ContentType = CellContentType.Camera;
                cell.DataSourceID = cameraDataSources[i].ID;
                if (playbackState != null)
                {
                    cell.RejoinSync = playbackState.IsInSync;
                    cell.SyncPlaybackState = playbackState.SyncPlaybackState;
                    cell.SinglePlaybackState = playbackState.PlaybackState;
                }
            }

            return CreateNewTab(tabDefinitionModel);
        }

        public void AddTab(IEnumerable<Dranetia.Phoenix.Interfaces.Streaming.IDataSourceStartInfo> launchContents,
            ISerCellGridDefinition layout = null, bool isSelected = false)
        {
            if (layout == null)
            {
                layout = _defaultNewTabLayout;
            }

            TabDefinitionModel tabDefinitionModel = new TabDefinitionModel(_workspaceManager.CreateTab(layout), layout,
                _workspaceManager.CurrentUser, _securityManager, _workspaceManager, _keyboardShortcutManager, _loginManager);
            var cameraDataSources = launchContents.Take(tabDefinitionModel.Tab.Cells.Count)
                .ToList();

            for (int i = 0; i < cameraDataSources.Count; i++)
            {
                var launchData = cameraDataSources[i];
                ISerCell cell = tabDefinitionModel.Tab.Cells[i];
                cell.ContentType = CellContentType.Camera;
                cell.DataSourceID = launchData.ID;

                DateTime anchor = launchData.PlayParameter.Anchor.ToDateTimeUtc();
                // The Unix epoch is treated as "no timestamp". Those cells get no playback state
                // and open as created.
                DateTime invalidDateTime = new DateTime(1970, 1, 1, 0, 0, 0);

                // Set single playback state if valid timestamp exists
                if (anchor != invalidDateTime)
                {
                    // A one-hour window centred on the anchor: 30 minutes before plus 30 after
                    // gives a scope of 60 minutes.
                    cell.SinglePlaybackState = new SerPlaybackState()
                    {
                        Timestamp = anchor,
                        PlayParameter = new PlayParameter(0, NodaTime.Instant.FromDateTimeUtc(anchor), NodaTime.SystemClock.Instance.GetCurrentInstant(),
                                                          Dranetia.Phoenix.Interfaces.Streaming.DecoderOperation.Scrub, 1),
                        VcrMode = VcrMode.Playing,
                        StartRange = anchor.AddMinutes(-30),
                        EndRange = anchor.AddMinutes(30),
                        PlaybackScopeInMinutes = 60
                    };
                }
            }

            var tab = CreateNewTab(tabDefinitionModel);

            if (tab != null && isSelected)
            {
                SelectedTabViewModel = tab;
            }
        }

        public void AddTab(Dranetia.Phoenix.Interfaces.Plugins.IPluginStartInfo plugin, ISerCellGridDefinition layout = null, bool isSelected = false)
        {
            if (layout == null)
            {
                layout = _defaultNewTabLayout;
            }

            TabDefinitionModel tabDefinitionModel = new TabDefinitionModel(_workspaceManager.CreateTab(layout), layout,
                _workspaceManager.CurrentUser, _securityManager, _workspaceManager, _keyboardShortcutManager, _loginManager);
            // Only the first cell gets the plugin. The layout must have at least one cell.
            ISerCell cell = tabDefinitionModel.Tab.Cells[0];
            cell.ContentType = CellContentType.Plugin;
            cell.PluginID = plugin.ID;
            cell.PluginKey = plugin.Key;

            var tab = CreateNewTab(tabDefinitionModel);
            if (tab != null && isSelected)
            {
                SelectedTabViewModel = tab;
            }
        }

        private ObservableCollection<TabDefinitionModel> CreateNewTabMenuLayouts()
        {
            var newMenuLayouts = new List<TabDefinitionModel>(_workspaceManager.PredefinedLayoutDefinitions);

            // Add the investigation grid.
            var investigationGrid = _layoutManager.FourUpLayout;
            var investigationLayout = new TabDefinitionModel(_workspaceManager.CreateInvestigationTab(investigationGrid), investigationGrid,
                _workspaceManager.CurrentUser, _securityManager, _workspaceManager, _keyboardShortcutManager, _loginManager);
            newMenuLayouts.Add(investigationLayout);

            return new ObservableCollection<TabDefinitionModel>(newMenuLayouts);
        }

        private ObservableCollection<TabDefinitionModel> CreateNewTabMenuTabs()
        {
            IEnumerable<TabDefinitionModel> definitions;
            // Without playback permission, or with no system loaded, investigation definitions are
            // left out of the menu.
            if (_securityManager.SerSystem?.HasPlaybackPermission ?? false)
            {
                definitions = new List<TabDefinitionModel>(_workspaceManager.TabDefinitions);
            }
            else
            {
                definitions = new List<TabDefinitionModel>(
                    _workspaceManager.TabDefinitions.Where(t => t.TabType != TabType.Investigation));
            }
            ObservableCollection<TabDefinitionModel> tabDefinitions = new ObservableCollection<TabDefinitionModel>(definitions);

            // The default view is tied to this collection instance, so FilterCollection refreshes
            // the same view by reading NewTabMenuTabs.
            ICollectionView tabDefinitionsView = CollectionViewSource.GetDefaultView(tabDefinitions);
            tabDefinitionsView.GroupDescriptions.Add(new PropertyGroupDescription("TabType"));
            tabDefinitionsView.SortDescriptions.Add(new SortDescription("TabType", ListSortDirection.Ascending));
            tabDefinitionsView.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));

            tabDefinitionsView.Filter = OnFilter;

            return tabDefinitions;
        }

        /// <summary>
        /// This method is called whenever ISerWindow object receives ChangeLayoutMessage, updates the Cell Grids accordingly
        /// </summary>
        /// <param name="changeLayoutMessage"> Change new layout message</param>
        private void ChangeLayout(ChangeLayoutMessage changeLayoutMessage)
        {
            if (changeLayoutMessage == null ||
                changeLayoutMessage.TargetWindow == null ||
                ActiveWindow == null ||
                changeLayoutMessage.TargetWindow.Id != ActiveWindow.Id)
            {
                return;
            }

            (SelectedTabViewModel as TabViewModel)?.ChangeLayout(changeLayoutMessage.LayoutDefinition);
        }
        #endregion

        #region Cell Related

        #region Event Handlers

        private void ExecuteMaximizeCellCommand()
        {
        }

        /// <summary>
        /// Invoked when the user double clicks on a cell element.  The currently selected cell element will be 
        /// removed from the current tab and replaced with a instance of the element in a new tab.  The new tab 
        /// is loaded to last playback time on the cell element that is being investigated.
        /// </summary>
        /// <param name="videoCell">The cell element clicked on.</param>
        public void ExecuteInvestigateCellElement(VideoCellViewModelBase videoCell)
        {
            TabViewModel tabViewModel = SelectedTabViewModel as TabViewModel;
            if (tabViewModel == null)
            {
                return;
            }

            // A clone of the selected tab with its identity, saved id, shortcut, collaboration and
            // mode removed, so the investigation tab is saved as a new tab and never matches an
            // existing collaborative tab.
            ISerTab investigationTab = SelectedTabViewModel.TabDefinition.Tab.Clone() as ISerTab;
            investigationTab.TabType = TabType.Investigation;
            investigationTab.CollaborationOption = CollaborationOption.None;
            investigationTab.SavedID = Guid.Empty;
            investigationTab.Id = Guid.Empty;
            investigationTab.KeyboardShortcut = null;
            investigationTab.TabModeModelSerialized = null;

            // Check to see if the cell is in sync or not
            ISerCellGridDefinition gridLayout = null;
            ISerPlaybackState playbackState = null;
            if (videoCell.CellPlaybackHelper.HasSyncPlaybackTriggered())
            {
                playbackState = videoCell.SyncPlaybackManager.GetPlaybackState();

                // Transfer over only synced cells
                investigationTab.Cells.Clear();   // Clear the cells from the newly created tab
                GatherSyncedCells(tabViewModel.CellViewModels, investigationTab);

                // Determine grid layout off of the cells that were brought over
                int cellCount = investigationTab.Cells.Count();
                if (cellCount == 1)
                {
                    gridLayout = _layoutManager.OneUpLayout;
                }
                else if (cellCount <= 4)
                {
                    gridLayout = _layoutManager.FourUpLayout;
                }
                else if (cellCount > 4)
                {
                    gridLayout = _layoutManager.NineUpLayout;
                }
            }
            else
            {
                playbackState = videoCell.PlaybackManager.GetPlaybackState();

                ISerCell cell = videoCell.CellInfo.Clone() as ISerCell;
                investigationTab.Cells.Clear();
                investigationTab.Cells.Add(cell);
                gridLayout = _layoutManager.OneUpLayout;
            }

            investigationTab.CurrentLayoutId = gridLayout.ID.ToLayoutType();

            // Modify the timerange from the playback state
            // Arbitrary.  Use time span from the scrub control's default
            TimeSpan scrubExtents = new TimeSpan(1, 0, 0);
            DateTime time = playbackState.Timestamp;
            TimeSpan halfway = new TimeSpan(Math.Abs(scrubExtents.Ticks / 2));
            playbackState.StartRange = time.Subtract(halfway);
            playbackState.EndRange = time.Add(halfway);
            playbackState.PlaybackScopeInMinutes = (playbackState.EndRange - playbackState.StartRange).TotalMinutes;

            TabDefinitionModel newTabDefinition = new TabDefinitionModel(investigationTab, gridLayout,
                _workspaceManager.CurrentUser, _securityManager, _workspaceManager, _keyboardShortcutManager, _loginManager);
            newTabDefinition.TabMode = new InvestigationTabModeModel();

            var newTab = CreateNewTab(newTabDefinition, -1, playbackState);
            // CreateNewTab can return null, and this line assigns that null without checking for
            // it.
            SelectedTabViewModel = newTab;
        }

        /// <summary>
        /// Helper method that walks through all the sync cells and adds cells that don't already exist to the passed in table.
        /// </summary>
        /// <param name="cells">The live set of cells to be traversed.</param>
        /// <param name="tab">The tab to be built up.</param>
        private void GatherSyncedCells(IEnumerable<CellViewModelBase> cells, ISerTab tab)
        {
            // Grab the cells that are in sync and add a new cell to the new tab
            foreach (var childCellViewModel in cells)
            {
                VideoCellViewModelBase videoItem = childCellViewModel as VideoCellViewModelBase;
                if (videoItem == null)
                {
                    continue;
                }

                // Travserse through cells grabbing cells that are in sync
                if (videoItem.CellPlaybackHelper.HasSyncPlaybackTriggered())
                {
                    // May not exist yet as it could have been assign a calendar, else clone it so that it can be added the new tab
                    if (videoItem.CellInfo != null &&
                        tab.Cells.Count(c => c.DataSourceID == videoItem.CellInfo.DataSourceID) == 0)
                    {
                        ISerCell childCell = videoItem.CellInfo.Clone() as ISerCell;

                        // Add the cell in case the caller was able to add the camera (it will still not create a new tab)
                        if (tab.Cells.FirstOrDefault(c => c.DataSourceID == childCell.DataSourceID) == null)
                        {
                            tab.Cells.Add(childCell);
                        }

                        // Limit the number of cells up to the max for investigations
                        if (tab.Cells.Count() == 9)
                        {
                            break;
                        }
                    }
                }
            }
        }

        #endregion Event Handlers

        #endregion //Cell Related

        /// <summary>
        /// Removes the dragged tab from the selected window and adds it
        /// to the current window
        /// </summary>
        internal bool OpenTab(ITabDefinitionModel tabDefinitionModel)
        {
            // Like NewTabCommand, the tab is created only after the close request succeeds. It is
            // inserted at DropIndex, and -1 there means right after the selected tab.
            int dropIndex = DropIndex;
            _shutdownManager.RequestClose(SelectedTabViewModel, (Success) =>
            {
                if (Success)
                {
                    TabViewModelBase newTabVM = CreateNewTab(tabDefinitionModel, dropIndex);
                    if (newTabVM != null)
                    {
                        SelectedTabViewModel = newTabVM;
                    }
                }
            });

            //Clean up drag and drop
            IsDropTarget = false;
            DropIndex = -1;
            CursorHelper.OverrideCursor(null);

            return true;
        }

        private void ExecuteClearFilterCommand()
        {
            ClearAllFilters();
        }

        private void ExecuteClearFilterTextCommand()
        {
            FilterText = null;
        }

        private void ClearAllFilters()
        {
            _deferRefresh = true;
            FilterText = null;
            _deferRefresh = false;
            FilterCollection();
        }

        private void FilterCollection()
        {
            if (NewTabMenuTabs != null && !_deferRefresh)
            {
                CollectionViewSource.GetDefaultView(NewTabMenuTabs).Refresh();
            }
        }

        private bool OnFilter(object item)
        {
            TabDefinitionModel tab = item as TabDefinitionModel;
            if (tab == null)
            {
                return false;
            }

            // Definitions without a name are never shown.
            if (tab.Name.IsNullOrEmpty())
            {
                return false;
            }

            // A definition with an owner is shown only to that user. One with no owner is shown to
            // everyone.
            if (!string.IsNullOrEmpty(tab.Owner) && tab.Owner != _securityManager.SerUser?.UPN)
            {
                return false;
            }

            if (string.IsNullOrEmpty(FilterText) || FilterText.Equals(PhoenixStrings.TabNameFilterHint))
            {
                return true;
            }

            return tab.Name.IndexOf(FilterText, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        private void ExecuteLoadedCommand()
        {
            if (IsSharedDisplayMode && SelectedTabViewModel != null)
            {
                SetSharedDisplayTitle(SelectedTabViewModel);
            }
        }

        /// <summary>
        /// Creates a new tab from a map and switch to it.
        /// </summary>
        /// <param name="mapModel">The map</param>
        /// <param name="layout">The layout</param>
        /// <param name="isSelected">Do we select it at the end</param>
        public void AddTab(Dranetia.Phoenix.Maps.Models.MapDrawingModel mapModel, ISerCellGridDefinition layout = null, bool isSelected = false)
        {
            if (layout == null)
            {
                layout = _defaultNewTabLayout;
            }

            TabDefinitionModel tabDefinitionModel = new TabDefinitionModel(_workspaceManager.CreateTab(layout), layout,
                _workspaceManager.CurrentUser, _securityManager, _workspaceManager, _keyboardShortcutManager, _loginManager);
            // The map is placed in the first cell only, so the layout must have at least one cell.
            ISerCell cell = tabDefinitionModel.Tab.Cells[0];
            cell.ContentType = CellContentType.Map;
            cell.MapID = mapModel.ID;
            TabViewModelBase tab = CreateNewTab(tabDefinitionModel);
            if (tab != null && isSelected)
            {
                SelectedTabViewModel = tab;
            }
        }

    }
}
