/*
 * Backs a WPF list of saved tab definitions that the user can filter by free text, category and
 * tab mode, and can edit, delete and reload. Messenger messages drive the list: a workspace reload
 * restores the persisted filter values and rebuilds the categories and the grouped, sorted view; a
 * saved tab rebuilds the view; logoff calls Cleanup. Each filter setter writes through to the
 * workspace manager's TabListFilter when PersistFilterData is on, recomputes IsFiltering and
 * refreshes the view. The shared _deferRefresh flag lets a batch of updates refresh only once, at
 * the end. Refreshes and rebuilds try to keep the current selection, falling back to a tab with
 * the same TabID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GongSolutions.Wpf.DragDrop.Utilities;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Tab.TabMode;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.DragDrop;
using Dranetia.Phoenix.UI.Util.Messages;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Prime.ScreenArranger
{
    /// <summary>
    /// Interaction logic for TabListView.xaml
    /// </summary>
    public partial class TabListView
    {
        public TabListView()
        {
            InitializeComponent();
        }
    }

    public class TabListViewModel : SeViewModelBase, IMissionControlRefresh
    {
        private readonly TabWorkspaceHelper _tabWorkspaceHelper = new TabWorkspaceHelper();
        private readonly IWorkspaceManager _workspaceManager;
        private readonly IGlobalWindowManager _globalWindowManager;
        private readonly ISecurityManager _securityManager;
        private readonly ILoginManager _loginManager;

        private List<TabDefinitionModel> _savedTabs;
        private ListCollectionView _savedTabsView;
        /// <summary>
        /// When true, RefreshTabsView does nothing. ReceiveWorkspaceManagerReloadedMessage and
        /// ClearAllFilters set it around their multi-property updates, so the view filters once in
        /// their finally blocks instead of after each setter.
        /// </summary>
        private bool _deferRefresh;
        private TabDefinitionModel _selectedTab;
        private bool _isFiltering;
        private string _filterText;
        private int _selectedCategoryIndex;
        /// <summary>
        /// Holds the enum value itself, despite the name; it is cast to and from int when kept in
        /// TabListFilter.
        /// </summary>
        private TabModeFilter _selectedTabModeIndex;
        private string _loadingText;
        private List<string> _categories;
        private List<string> _tabModes;
        private readonly TabDefinitionViewModelHelper _tabDefinitionViewModelHelper;

        /// <summary>
        /// Toggle preservation of filter data.
        /// Defaults to true.
        /// </summary>
        protected bool PersistFilterData { get; set; } = true;

        public TabListViewModel(
            IWorkspaceManager workspaceManager,
            IGlobalWindowManager globalWindowManager,
            IDragDropManager dragDropManager,
            ISecurityManager securityManager,
            ILoginManager loginManager)
        {
            _workspaceManager = workspaceManager;
            _globalWindowManager = globalWindowManager;
            _securityManager = securityManager;
            _loginManager = loginManager;

            // These three subscriptions drive all list rebuilding: reloads and saved tabs
            // repopulate SavedTabs, and logoff calls Cleanup.
            Messenger.Default.Register<TabSavedMessage>(this, TabSavedMessageReceived);
            Messenger.Default.Register<WorkspaceManagerReLoadedMessage>(this, ReceiveWorkspaceManagerReloadedMessage);
            Messenger.Default.Register<UserLogoffMessage>(this, UserLogoffMessageReceived);
            ClearFilterCommand = new RelayCommand(ExecuteClearFilterCommand, CanExecuteClearFilterCommand);
            EditCommand = new RelayCommand(ExecuteEditCommand, CanExecuteEditCommand);
            // Delete and refresh run asynchronously; refresh stays disabled while LoadingText is
            // set.
            DeleteCommand = new AsyncDelegateCommand(ExecuteDeleteCommand, CanExecuteDeleteCommand);
            RefreshCommand = new AsyncDelegateCommand(ExecuteRefreshCommand, CanExecuteRefreshCommand);

            _tabDefinitionViewModelHelper =
                new TabDefinitionViewModelHelper(this, workspaceManager, dragDropManager);

            // multisite, not available
            if (!MultiSite)
            {
                // Label order follows the TabModeFilter values All through AlarmSequence (0 to 4).
                TabModes = new List<string>
                {
                    PhoenixStrings.AllTabModesLabel,
                    PhoenixStrings.TabModeNormalText,
                    PhoenixStrings.TabModeCollabText,
                    PhoenixStrings.TabModeSequenceText,
                    PhoenixStrings.TabModeAlarmSequenceText
                };
            }
            else
            {
                // With multiple sites no tab mode labels are offered.
                TabModes = new List<string>();
            }

            // PopulateCategories must run before UpdateIsFiltering, which reads Categories.Count
            // and would throw while Categories is still null.
            PopulateCategories();
            UpdateIsFiltering();

           
        }

        /// <summary>
        /// The drag, click and launch commands are passed through unchanged from the helper built
        /// in the constructor, which was given this view model.
        /// </summary>
        public RelayCommand<MouseEventArgs> TabListMouseMoveCommand =>
            _tabDefinitionViewModelHelper.TabListMouseMoveCommand;

        public RelayCommand<MouseEventArgs> TabListPreviewMouseLeftButtonDownCommand =>
            _tabDefinitionViewModelHelper.TabListPreviewMouseLeftButtonDownCommand;

        public RelayCommand<GiveFeedbackEventArgs> TabListGiveFeedbackCommand =>
            _tabDefinitionViewModelHelper.TabListGiveFeedbackCommand;

        public RelayCommand<QueryContinueDragEventArgs> TabListQueryContinueDragCommand =>
            _tabDefinitionViewModelHelper.TabListQueryContinueDragCommand;

        public RelayCommand<MouseEventArgs> TabListPreviewMouseDblClkCommand =>
            _tabDefinitionViewModelHelper.TabListPreviewMouseDblClkCommand;

        public RelayCommand<MouseEventArgs> TabListPreviewMouseLeftButtonUpCommand =>
            _tabDefinitionViewModelHelper.TabListPreviewMouseLeftButtonUpCommand;

        public RelayCommand<TabDefinitionModel> LaunchTabCommand =>
            _tabDefinitionViewModelHelper.LaunchTabCommand;

        public RelayCommand ClearFilterCommand { get; private set; }

        public ICommand EditCommand { get; private set; }

        public ICommand DeleteCommand { get; private set; }

        public string FilterText
        {
            get { return _filterText; }
            set
            {
                // Only a real change does the follow-up work: persist, recompute IsFiltering,
                // refresh the view and re-evaluate Clear Filter.
                if (Set(ref _filterText, value))
                {
                    if (PersistFilterData)
                    {
                        // Persisted into the shared TabListFilter so that a later workspace reload
                        // can restore the text.
                        _workspaceManager.TabListFilter.FilterText = _filterText;
                    }
                    UpdateIsFiltering();
                    NotifyPropertyChanged(nameof(FilterText));
                    RefreshTabsView();
                    ClearFilterCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public List<string> Categories
        {
            get { return _categories; }
            private set { Set(ref _categories, value); }
        }

        public int SelectedCategoryIndex
        {
            get { return _selectedCategoryIndex; }
            set
            {
                // Clear Filter's availability is updated through UpdateIsFiltering, whose
                // IsFiltering setter raises CanExecuteChanged when the flag flips.
                if (Set(ref _selectedCategoryIndex, value))
                {
                    if (PersistFilterData)
                    {
                        // Persisted as TabListFilter.CategoryType.
                        _workspaceManager.TabListFilter.CategoryType = _selectedCategoryIndex;
                    }
                    UpdateIsFiltering();
                    NotifyPropertyChanged(nameof(SelectedCategoryIndex));
                    RefreshTabsView();
                }
            }
        }

        public List<string> TabModes
        {
            get { return _tabModes; }
            set { Set(ref _tabModes, value); }
        }

        public TabModeFilter SelectedTabModeIndex
        {
            get { return _selectedTabModeIndex; }
            set
            {
                if (Set(ref _selectedTabModeIndex, value))
                {
                    if (PersistFilterData)
                    {
                        // Stored as its int value; for example LiveSequence is saved as 3.
                        _workspaceManager.TabListFilter.TabMode = (int)_selectedTabModeIndex;
                    }

                    UpdateIsFiltering();
                    NotifyPropertyChanged(nameof(SelectedTabModeIndex));
                    RefreshTabsView();
                }
            }
        }

        public List<TabDefinitionModel> SavedTabs
        {
            get { return _savedTabs; }
            private set { Set(ref _savedTabs, value); }
        }

        public ListCollectionView SavedTabsView
        {
            get { return _savedTabsView; }
            private set { Set(ref _savedTabsView, value); }
        }

        public TabDefinitionModel SelectedTab
        {
            get { return _selectedTab; }
            set { Set(ref _selectedTab, value); }
        }

        public bool IsFiltering
        {
            get { return _isFiltering; }
            set
            {
                // ClearFilterCommand is re-evaluated only when the flag actually changes.
                if (Set(ref _isFiltering, value))
                {
                    ClearFilterCommand.RaiseCanExecuteChanged();
                }
            }
        }

        private int DefaultCategoryIndex
        {
            // Comes from the helper and depends on the multi-site setting, so the default category
            // can differ between single-site and multi-site logins.
            get { return _tabWorkspaceHelper.GetDefaultCategoryIndex(MultiSite); }
        }

        private bool MultiSite
        {
            get { return _loginManager.ConfigurationModel.UseMultipleSites; }
        }

        private string UserUpn
        {
            // Null when no user is set; FilterPredicate rejects every item in that case before
            // this value is used.
            get { return _securityManager.SerUser?.UPN; }
        }

        public string LoadingText
        {
            get { return _loadingText; }
            set
            {
                // Non-empty text marks a reload in progress and disables RefreshCommand until the
                // text is cleared.
                if (Set(ref _loadingText, value))
                {
                    RefreshCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public ICommand RefreshCommand { get; }

        
        /// <summary>
        /// Handles a workspace reload with refresh deferred. It restores the persisted filters,
        /// then rebuilds the categories and the saved tab view. It refreshes once in finally, even
        /// if one of the steps throws.
        /// </summary>
        private void ReceiveWorkspaceManagerReloadedMessage(WorkspaceManagerReLoadedMessage obj)
        {
            _deferRefresh = true;
            try
            {
                if (PersistFilterData)
                {
                    // Each setter writes the same value back into TabListFilter and would refresh
                    // the view; _deferRefresh suppresses those refreshes.
                    FilterText = _workspaceManager.TabListFilter.FilterText;
                    SelectedCategoryIndex = _workspaceManager.TabListFilter.CategoryType;
                    SelectedTabModeIndex = (TabModeFilter)_workspaceManager.TabListFilter.TabMode;
                }

                PopulateCategories();
                PopulateSavedTabs();
                UpdateIsFiltering();
            }
            finally
            {
                // Cleared before RefreshTabsView, otherwise the final refresh would be skipped as
                // well.
                _deferRefresh = false;
                RefreshTabsView();
            }
        }

        private void PopulateCategories()
        {
            Categories = _tabWorkspaceHelper.GetCategories(MultiSite);
        }

        private void TabSavedMessageReceived(TabSavedMessage msg)
        {
            // Rebuilds the whole list and view from the workspace manager rather than updating a
            // single entry.
            PopulateSavedTabs();
        }

        private void UserLogoffMessageReceived(UserLogoffMessage obj)
        {
            Cleanup();
        }

        /// <summary>
        /// Installed as the view's Filter. An item shows only if it is a TabDefinitionModel, a user
        /// is signed in, and it passes the category, tab mode and name tests. The name test is a
        /// culture-aware, case-insensitive substring match: the filter "cam" keeps a tab named
        /// "Lobby Camera".
        /// </summary>
        private bool FilterPredicate(object item)
        {
            if (!(item is TabDefinitionModel tabItem))
            {
                return false;
            }

            if (_securityManager.SerUser == null)
            {
                return false;
            }

            // Category matching is delegated to the helper and compares the tab's Owner with the
            // current user's UPN.
            if (!_tabWorkspaceHelper.SelectedCategoryFilterPredicate(SelectedCategoryIndex, tabItem.Owner, UserUpn, MultiSite))
            {
                return false;
            }

            if (!SelectedCategoryFilterPredicate(SelectedTabModeIndex, tabItem))
            {
                return false;
            }

            if (FilterText.IsNullOrEmpty())
            {
                return true;
            }
            return tabItem.Name.IndexOf(FilterText, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        /// <summary>
        /// Switches on the SelectedTabModeIndex property. Normal means not collaborative and none
        /// of the three special TabMode types. All, and any value without a case, falls to default
        /// and accepts every tab.
        /// </summary>
        private bool SelectedCategoryFilterPredicate(TabModeFilter selectedTabModeIndex, TabDefinitionModel tabItem)
        {
            bool isTabListTabMode = tabItem.TabMode is SequenceTabModeModel;
            bool isTabListAlarmSequenceTabMode = tabItem.TabMode is AlarmSequenceTabModeModel;
            bool isTabListTrafficXpert = tabItem.TabMode is Dranetia.Phoenix.UI.Tab.TrafficXpertTab.TrafficXpertTabModeModel;

            switch (SelectedTabModeIndex)
            {
                case TabModeFilter.Normal:
                    //it is standard tile
                    if (!tabItem.IsCollaborative && !isTabListTabMode && !isTabListAlarmSequenceTabMode && !isTabListTrafficXpert)
                    {
                        return true;
                    }
                    break;

                case TabModeFilter.Collab:
                    // Only IsCollaborative is checked here, so a collaborative sequence tab
                    // matches both Collab and LiveSequence.
                    if (tabItem.IsCollaborative)
                    {
                        return true;
                    }
                    break;

                case TabModeFilter.LiveSequence:
                    if (isTabListTabMode)
                    {
                        return true;
                    }
                    break;

                case TabModeFilter.AlarmSequence:
                    if (isTabListAlarmSequenceTabMode)
                    {
                        return true;
                    }
                    break;

                case TabModeFilter.TrafficXpert:
                    if (isTabListTrafficXpert)
                    {
                        return true;
                    }
                    break;
                default:
                    return true;
            }

            return false;

        }

        /// <summary>
        /// Builds a fresh list and a new view on every call. The view groups by TabType, sorts by
        /// TabType then Name, and uses FilterPredicate as its filter. The previous selection is
        /// restored in finally.
        /// </summary>
        private void PopulateSavedTabs()
        {
            var preSelectedTab = SelectedTab;
            try
            {
                // A null SerSystem is treated the same as lacking playback permission.
                if (_securityManager.SerSystem?.HasPlaybackPermission ?? false)
                {
                    SavedTabs = new List<TabDefinitionModel>(_workspaceManager.TabDefinitions);
                }
                // If the user can not playback within Phoenix remove the clips from the created list of groups
                else
                {
                    var models = _workspaceManager.TabDefinitions.Where(t => t.TabType != TabType.Clip);
                    SavedTabs = new List<TabDefinitionModel>(models);
                }

                var savedTabsView = new ListCollectionView(SavedTabs);
                // Grouping and the first sort key use the same property, which keeps each group's
                // items together in the view.
                savedTabsView.GroupDescriptions.Add(new PropertyGroupDescription(nameof(TabDefinitionModel.TabType)));
                savedTabsView.SortDescriptions.Add(new SortDescription(nameof(TabDefinitionModel.TabType), ListSortDirection.Ascending));
                savedTabsView.SortDescriptions.Add(new SortDescription(nameof(TabDefinitionModel.Name), ListSortDirection.Ascending));
                savedTabsView.Filter = FilterPredicate;

                // Replacing the whole view makes bindings pick up the new instance through the
                // property change.
                SavedTabsView = savedTabsView;
            }
            finally
            {
                // The selection is restored against the new view, because the new view does not
                // carry over the old selected item on its own.
                RestoreSelectedTab(preSelectedTab);
                UpdateIsFiltering();
            }
        }

        /// <summary>
        /// Does nothing when the previous selection is null or SelectedTab still refers to it.
        /// Otherwise it reselects the same object if the view still contains it. Failing that, it
        /// selects the first tab from the view with an equal TabID, such as a reloaded copy of the
        /// same definition. If neither is found, SelectedTab is left unchanged.
        /// </summary>
        private void RestoreSelectedTab(TabDefinitionModel selectedTab)
        {
            if (selectedTab != null)
            {
                if (ReferenceEquals(SelectedTab, selectedTab))
                {
                    return;
                }

                if (SavedTabsView.IndexOf(selectedTab) >= 0)
                {
                    SelectedTab = selectedTab;
                }
                else
                {
                    var tab = SavedTabsView.FirstOrDefault<TabDefinitionModel>((t) => Equals(t.TabID, selectedTab.TabID));
                    if (tab != null)
                    {
                        SelectedTab = tab;
                    }
                }
                
            }
        }

        /// <summary>
        /// Re-applies filter and sort. It is skipped before the first view exists and while
        /// _deferRefresh is set. It re-establishes the selection after the refresh, even if Refresh
        /// throws.
        /// </summary>
        private void RefreshTabsView()
        {
            if (SavedTabsView == null)
            {
                return;
            }

            if (!_deferRefresh)
            {
                var preSelectedTab = SelectedTab;
                try
                {

                    SavedTabsView.Refresh();
                }
                finally
                {
                    RestoreSelectedTab(preSelectedTab);
                }
            }
        }

        /// <summary>
        /// Enabled when any filter differs from its default: non-empty text, a non-default
        /// category, or a tab mode other than All.
        /// </summary>
        private bool CanExecuteClearFilterCommand()
        {
            return FilterText.HasValue() || SelectedCategoryIndex != DefaultCategoryIndex ||
                   SelectedTabModeIndex != TabModeFilter.All;
        }

        private void ExecuteClearFilterCommand()
        {
            ClearAllFilters();
        }

        /// <summary>
        /// Resets all three filters under _deferRefresh so the view refreshes once at the end. With
        /// PersistFilterData on, the defaults are also written to TabListFilter.
        /// </summary>
        private void ClearAllFilters()
        {
            _deferRefresh = true;
            try
            {
                FilterText = null;
                SelectedCategoryIndex = DefaultCategoryIndex;
                SelectedTabModeIndex = TabModeFilter.All;
            }
            finally
            {
                _deferRefresh = false;
                RefreshTabsView();
            }
        }

        /// <summary>
        /// Follows the same rules as CanExecuteClearFilterCommand, with two differences: the
        /// category only counts once Categories has entries, and the tab mode test is numeric, so
        /// any value above All (0) counts as filtering.
        /// </summary>
        private void UpdateIsFiltering()
        {
            bool isFiltering = false;
            if (FilterText.HasValue())
            {
                isFiltering = true;
            }
            else if (Categories.Count > 0 && SelectedCategoryIndex != DefaultCategoryIndex)
            {
                isFiltering = true;
            }
            else if (SelectedTabModeIndex > 0)
            {
                isFiltering = true;
            }

            IsFiltering = isFiltering;
        }

        private bool CanExecuteEditCommand()
        {
            // Editing needs a selected tab whose HasSaveTabPermission is true; with no selection
            // the command is disabled.
            return SelectedTab?.HasSaveTabPermission ?? false;
        }

        private void ExecuteEditCommand()
        {
            _globalWindowManager.ShowTabEditWindow(SelectedTab);
        }

        private bool CanExecuteDeleteCommand()
        {
            return SelectedTab != null;
        }

        private async Task ExecuteDeleteCommand()
        {
            // Captured first so that a selection change during the dialog or the await does not
            // change which tab is deleted.
            var selectedTab = SelectedTab;
            if (selectedTab == null)
            {
                return;
            }

            // A null dialog result counts as cancel because of GetValueOrDefault.
            bool result = _globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(
                PhoenixStrings.DeleteTabConfirmationHeader,
                string.Format(PhoenixStrings.DeleteTabConfirmationDescription, selectedTab.Name),
                new DialogButtonModel(PhoenixStrings.OkButton),
                new DialogButtonDefaultCancel())).GetValueOrDefault();
            if (!result)
            {
                return;
            }

            try
            {
                await _workspaceManager.DeleteTabDefinitionAndTab(selectedTab);

                // The reload is not awaited, so the command finishes once the delete has
                // completed.
                _workspaceManager.ReloadWorkspacesAndTabsAsync().RunAsync();
            }
            catch (Exception ex)
            {
                // Failures from the delete or from starting the reload are only logged at debug
                // level; no message is shown here.
                Log.DebugException(ex);
            }
        }

        private bool CanExecuteRefreshCommand()
        {
            return LoadingText.IsNullOrEmpty();
        }

        private async Task ExecuteRefreshCommand()
        {
            // LoadingText doubles as the busy flag. It is cleared in finally even if the reload
            // throws, which re-enables RefreshCommand.
            LoadingText = PhoenixStrings.LoadingText;
            try
            {
                await _workspaceManager.ReloadTabsAsync();
            }
            finally
            {
                LoadingText = null;
            }
        }

        /// <summary>
        /// The tab type filters.
        /// </summary>
        public enum TabModeFilter
        {
            /// <summary>
            /// All tabs
            /// </summary>
            All = 0,

            /// <summary>
            /// Normal tabs
            /// </summary>
            Normal = 1,

            /// <summary>
            /// Collaborative tabs
            /// </summary>
            Collab = 2,

            /// <summary>
            /// Sequence tabs
            /// </summary>
            LiveSequence = 3,

            /// <summary>
            /// Alarm sequence tabs, matched by AlarmSequenceTabModeModel.
            /// </summary>
            AlarmSequence = 4,

            /// <summary>
            /// Tabs whose TabMode is a TrafficXpertTabModeModel.
            /// </summary>
            TrafficXpert = 5,
        }
    }
}
