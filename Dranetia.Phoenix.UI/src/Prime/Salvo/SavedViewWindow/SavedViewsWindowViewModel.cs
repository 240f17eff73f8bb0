using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Prime.Salvo.Models;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Keyboard;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources;
using Dranetia.Serenity.Resources.Custom;

namespace Dranetia.Phoenix.UI.Prime.Salvo.SavedViewWindow {
    /// <summary> Saved views view model. </summary>
    public class SavedViewsWindowViewModel : SeViewModelBase {
        #region Fields

        /// <summary>   The workspace manager. </summary>
        private readonly IWorkspaceManager _workspaceManager;

        /// <summary>   Manager for global window. </summary>
        private readonly IGlobalWindowManager _globalWindowManager;

        /// <summary>   Manager for tab layout. </summary>
        private readonly ITabLayoutManager _tabLayoutManager;

        /// <summary>   Manager for security. </summary>
        private readonly ISecurityManager _securityManager;

        /// <summary> Manager for keyboard shortcut. </summary>
        private readonly IKeyboardShortcutManager _keyboardShortcutManager;
        /// <summary> List of user. </summary>
        private ObservableCollection<string> _usersList;

        /// <summary> True to display, false to hide the user menu. </summary>
        private bool _displayUserMenu;
        /// <summary> The selected view type. </summary>
        private string _selectedViewType;

        /// <summary> Name of the selected user. </summary>
        private string _selectedUser;

        /// <summary> Filter text. </summary>
        private string _filterText;
        #endregion

        /// <summary> Get or sets the selected saved views. </summary>
        /// <value> The selected saved views. </value>
        public ObservableCollection<SavedViewDefinitionModel> SelectedSavedViews {
            get {
                // Every read of this property clears and rebuilds the shared backing collection,
                // so any binding that reads it replaces the list the collection view sorts, groups
                // and filters.
                _viewDefinitions?.Clear();

                // Convert all TabDefinitionModels to SavedTabDefinitionModels
                foreach (var tabDefinitionModel in _workspaceManager.TabDefinitions) {
                    // Only user-defined and collaborative user-defined tabs count as saved views;
                    // other tab types are skipped.
                    if (tabDefinitionModel.TabType == TabType.UserDefined || tabDefinitionModel.TabType == TabType.CollaborativeUserDefined) {
                        var savedTabDefinition = new SavedTabDefinitionModel(tabDefinitionModel);
                        // The user icon marks views owned by someone else that are not global; the
                        // current user's own views and global views show no icon.
                        savedTabDefinition.IsUserIconVisible = !(savedTabDefinition.Owner == _workspaceManager.CurrentUser.UPN)
                            && !savedTabDefinition.IsGlobalView;
                        savedTabDefinition.IsSequence = tabDefinitionModel.IsSequence;
                        _viewDefinitions.Add(savedTabDefinition);
                    }
                }

                // Convert all explicitly saved WorkspaceDefinitionModels to SavedWorkspaceDefinitionModels
                foreach (var workspaceManager in _workspaceManager.WorkspaceDefinitions.Where(t => { return t.IsExplicitlySaved; })) {
                    var savedWorkspaceDefinition = new SavedWorkspaceDefinitionModel(workspaceManager);
                    savedWorkspaceDefinition.IsUserIconVisible = !(savedWorkspaceDefinition.Owner == _workspaceManager.CurrentUser.UPN)
                        && !savedWorkspaceDefinition.IsGlobalView;
                    _viewDefinitions.Add(savedWorkspaceDefinition);
                }

                return _viewDefinitions;
            }
        }
        #region Props and Models

        public RelayCommand<MouseEventArgs> TabsListPreviewMouseDblClkCommand { get; private set; }

        public RelayCommand ClearFilterCommand { get; private set; }
        public RelayCommand<SelectionChangedEventArgs> SelectionChangedCommand { get; private set; }
        /// <summary> Saved views title. </summary>
        private string _savedViewsTitle = PhoenixStrings.UserContextSavedViews;

        /// <summary> List of views.. </summary>
        private readonly ObservableCollection<SavedViewDefinitionModel> _viewDefinitions = new ObservableCollection<SavedViewDefinitionModel>();

        /// <summary> List of sers. </summary>
        private ObservableCollection<ISerUser> _serUserList = new ObservableCollection<ISerUser>();

        /// <summary> List of show all views. </summary>
        private readonly ObservableCollection<string> _showAllViewItems = new ObservableCollection<string> {
            PhoenixStrings.AllViewsLabel, PhoenixStrings.PersonalViewsOnly, PhoenixStrings.GlobalViewsOnly
        };

        /// <summary> Gets or sets a list of users. </summary>
        /// <value> A list of users. </value>
        public ObservableCollection<string> UsersList {
            get { return _usersList; }
            private set { base.Set(ref _usersList, value); }
        }

        /// <summary> Gets or sets the display user menu. </summary>
        /// <value> The display user menu. </value>
        public bool DisplayUserMenu {
            get { return _displayUserMenu; }
            set { base.Set(ref _displayUserMenu, value); }
        }

        /// <summary> Gets or sets the saved views title. </summary>
        /// <value> The saved views title. </value>
        public string SavedViewsTitle {
            get { return _savedViewsTitle; }
            set { base.Set(ref _savedViewsTitle, value); }
        }

        /// <summary> Gets the show all view items. </summary>
        /// <value> The show all view items. </value>
        public ObservableCollection<string> ShowAllViewItems {
            get { return _showAllViewItems; }
        }

        /// <summary> Gets or sets the type of the selected view. </summary>
        /// <value> The type of the selected view. </value>
        public string SelectedViewType {
            get { return _selectedViewType; }
            set {
                base.Set(ref _selectedViewType, value);
                // Changing the view type re-runs the filter over the existing items without
                // rebuilding them.
                RefreshFilter();
            }
        }

        /// <summary> Gets or sets the name of the selected user. </summary>
        /// <value> The name of the selected user. </value>
        public string SelectedUser {
            get { return _selectedUser; }
            set { base.Set(ref _selectedUser, value); }
        }
        #endregion

        /// <summary> Initializes a new instance of the <see cref="SavedViewsWindowViewModel" /> class. </summary>
        /// <param name="workspaceManager">     Manager for workspace. </param>
        /// <param name="globalWindowManager">  Manager for global window. </param>
        /// <param name="tabLayoutManager">     Manager for tab layout. </param>
        /// <param name="securityManager">      Manager for security. </param>
        public SavedViewsWindowViewModel(IWorkspaceManager workspaceManager, IGlobalWindowManager globalWindowManager, ITabLayoutManager tabLayoutManager, ISecurityManager securityManager, IKeyboardShortcutManager keyboardShortcutManager) {
            _workspaceManager = workspaceManager;
            _globalWindowManager = globalWindowManager;
            _tabLayoutManager = tabLayoutManager;
            _securityManager = securityManager;
            _keyboardShortcutManager = keyboardShortcutManager;

            // Started without awaiting, so the sort, group and commands below are set up before
            // the user list arrives and fills the menu.
            GetUsers().RunAsync();
            // Setup
            AddCollectionViewSort(_viewDefinitions, "Name", ListSortDirection.Ascending);
            AddCollectionViewGroup(_viewDefinitions, "ViewTypeGroupHeaderName");
            // The filter looks up the selected user by friendly name, so this starts the list on
            // the current user.
            SelectedUser = _workspaceManager.CurrentUser.FriendlyName;

            // Commands
            TabsListPreviewMouseDblClkCommand = new RelayCommand<MouseEventArgs>(TabList_MouseDblClk);
            ClearFilterCommand = new RelayCommand(ExecuteClearFilterCommand);
            SelectionChangedCommand = new RelayCommand<SelectionChangedEventArgs>(UsersList_SelectionChanged);
        }

        /// <summary> Asynchronous task to get the users. </summary>
        /// <returns>   A Task. </returns>
        public async Task GetUsers() {
            try {
                var dataObjects = await _securityManager.SerSystem.GetSerDataObjectsAsync();
                IList<string> strOwnerList = new List<string>();
                var serUserList = new ObservableCollection<ISerUser>(await _securityManager.SerSystem.GetUsersAsync());
                // The current user is added when the server list does not contain them, so they
                // can still be chosen even when absent from it.
                if (serUserList.SingleOrDefault(x => x != null && x.UPN == _workspaceManager.CurrentUser.UPN) == null) {
                    serUserList.Add(_workspaceManager.CurrentUser);
                }

                // Owners are collected without duplicates, and null owners are skipped.
                if (dataObjects != null && dataObjects.Items.Count > 0) {
                    foreach (SerDataObject serLocalDataObject in dataObjects.Items) {
                        if (!strOwnerList.Contains(serLocalDataObject.Owner) && (serLocalDataObject.Owner != null)) {
                            strOwnerList.Add(serLocalDataObject.Owner);
                        }
                    }
                }

                // Only the current user and users who own at least one data object appear in the user menu.
                _serUserList = serUserList.Where(item => strOwnerList.Contains(item.UPN) || item.UPN == _workspaceManager.CurrentUser.UPN).ToObservableCollection();
                UsersList = _serUserList.Select(u => u.FriendlyName).ToObservableCollection();
                // The menu and the personalised title are set only after a successful load; on
                // failure the default title stays and the menu stays hidden.
                DisplayUserMenu = true;
                // The name is cut to 30 characters before it goes into the title.
                var userNameTruncated = _workspaceManager.CurrentUser.FriendlyName.Truncate(30);
                SavedViewsTitle = string.Format(PhoenixStrings.UserContextSavedViewsUserTitle, userNameTruncated);
            } catch(Exception ex) {
                Log.DebugException("GetUsersAsync Failed.", ex);
            }
        }

        /// <summary> Adds a collection view group. </summary>
        /// <param name="collection">       The collection. </param>
        /// <param name="groupPropertyName">    Name of the group property. </param>
        private void AddCollectionViewGroup(ICollection collection, string groupPropertyName) {
            var collectionView = CollectionViewSource.GetDefaultView(collection);
            var groupDescription = new PropertyGroupDescription(groupPropertyName);
            collectionView.GroupDescriptions.Add(groupDescription);
            // Delegate.Combine with an empty filter yields just FilterPredicate. If a filter was
            // already set, WPF calls both and only the last result counts.
            collectionView.Filter = (Predicate<object>) Delegate.Combine(collectionView.Filter, new Predicate<object>(FilterPredicate));
        }

        /// <summary> Adds a collection view sort. </summary>
        /// <param name="collection">       The collection. </param>
        /// <param name="sortPropertyName"> Name of the sort property. </param>
        /// <param name="sortDirection">    The sort direction. </param>
        private void AddCollectionViewSort(ICollection collection, string sortPropertyName, ListSortDirection sortDirection) {
            var collectionView = CollectionViewSource.GetDefaultView(collection);
            collectionView.SortDescriptions.Add(new SortDescription(sortPropertyName, sortDirection));
        }

        /// <summary> Refreshes the filter. </summary>
        protected virtual void RefreshFilter() {
            if(_viewDefinitions != null) {
                // A refresh re-runs FilterPredicate, sort and grouping for every item.
                CollectionViewSource.GetDefaultView(_viewDefinitions).Refresh();
            }
        }

        /// <summary> Gets a selected ser user. </summary>
        /// <param name="friendlyName"> Name of the friendly. </param>
        /// <returns>   The selected ser user. </returns>
        private ISerUser GetSelectedSerUser(string friendlyName) {
            // With no users loaded yet, the security manager's own user is used. Once loaded, a
            // name missing from the list gives null, and the filter then hides everything.
            if(_serUserList != null && _serUserList.Count > 0) {
                return _serUserList.FirstOrDefault(u => u.FriendlyName.Equals(friendlyName));
            }
            return _securityManager.SerUser;
        }

        /// <summary> Filter predicate. </summary>
        /// <param name="value">    The value. </param>
        /// <returns> True if it succeeds, false if it fails. </returns>
        private bool FilterPredicate(object value) {
            if(value is null) {
                return false;
            }


            // Filter with search filter
            var serUser = GetSelectedSerUser(SelectedUser);
            if(serUser is null) {
                return false;
            }
            // When the selected user is the current user, every view passes apart from the text
            // search. For any other user, only that user's views and global views pass.
            if(SelectedViewType == PhoenixStrings.AllViewsLabel) {
                if(serUser.Name == _workspaceManager.CurrentUser.Name) {
                    if(FilterText.IsNullOrEmpty()) {
                        return true;
                    }
                    return value.ToString().IndexOf(FilterText, StringComparison.CurrentCultureIgnoreCase) >= 0;
                } else {
                    if(value is SavedTabDefinitionModel savedTabDefinition) {
                        SavedViewDefinitionModel result = _viewDefinitions.FirstOrDefault(i => i.Name == savedTabDefinition.Tab.Name);
                        // The empty-text shortcut also needs the item's name to be found in the
                        // backing list. Otherwise it falls through to the text test below.
                        if(FilterText.IsNullOrEmpty() && result != null) {
                            if(savedTabDefinition.Tab.Owner == serUser.UPN || savedTabDefinition.IsGlobalView) {
                                return true;
                            }
                        }
                        return (savedTabDefinition.Tab.Owner == serUser.UPN || savedTabDefinition.IsGlobalView) && !(value.ToString().IndexOf(FilterText, StringComparison.CurrentCultureIgnoreCase) < 0);
                    } else if(value is SavedWorkspaceDefinitionModel) {
                        SavedViewDefinitionModel result = _viewDefinitions.FirstOrDefault(i => i.Name == ((SavedWorkspaceDefinitionModel)value).Workspace.Name);
                        if(FilterText.IsNullOrEmpty() && result != null) {
                            if(((SavedWorkspaceDefinitionModel)value).Workspace.Owner == serUser.UPN || ((SavedWorkspaceDefinitionModel)value).IsGlobalView) {
                                return true;
                            }
                        }
                        return (((SavedWorkspaceDefinitionModel)value).Workspace.Owner == serUser.UPN || ((SavedWorkspaceDefinitionModel)value).IsGlobalView) && !(value.ToString().IndexOf(FilterText, StringComparison.CurrentCultureIgnoreCase) < 0);
                    }
                }
            } else if(SelectedViewType == PhoenixStrings.GlobalViewsOnly) {
                // Global-only mode ignores the selected user entirely.
                if(value is SavedTabDefinitionModel) {
                    var savedTabDefinition = value as SavedTabDefinitionModel;
                    if(savedTabDefinition.IsGlobalView && FilterText.IsNullOrEmpty()) {
                        return true;
                    }
                    return savedTabDefinition.IsGlobalView && !(value.ToString().IndexOf(FilterText, StringComparison.CurrentCultureIgnoreCase) < 0);
                } else if(value is SavedWorkspaceDefinitionModel) {
                    var savedWorkspaceDefinition = value as SavedWorkspaceDefinitionModel;
                    if(savedWorkspaceDefinition.IsGlobalView && FilterText.IsNullOrEmpty()) {
                        return true;
                    }
                    return savedWorkspaceDefinition.IsGlobalView && !(value.ToString().IndexOf(FilterText, StringComparison.CurrentCultureIgnoreCase) < 0);
                }
            } else if(SelectedViewType == PhoenixStrings.PersonalViewsOnly) {
                // Personal-only mode keeps non-global views owned by the selected user.
                if(value is SavedTabDefinitionModel) {
                    var savedTabDefinition = value as SavedTabDefinitionModel;
                    if(!savedTabDefinition.IsGlobalView && savedTabDefinition.Owner == serUser.UPN && FilterText.IsNullOrEmpty()) {
                        return true;
                    }
                    return !savedTabDefinition.IsGlobalView && savedTabDefinition.Owner == serUser.UPN && !(value.ToString().IndexOf(FilterText, StringComparison.CurrentCultureIgnoreCase) < 0);
                } else if(value is SavedWorkspaceDefinitionModel) {
                    var savedWorkspaceDefinition = value as SavedWorkspaceDefinitionModel;
                    if(!savedWorkspaceDefinition.IsGlobalView && FilterText.IsNullOrEmpty() && savedWorkspaceDefinition.Owner == serUser.UPN) {
                        return true;
                    }
                    return !savedWorkspaceDefinition.IsGlobalView && savedWorkspaceDefinition.Owner == serUser.UPN && !(value.ToString().IndexOf(FilterText, StringComparison.CurrentCultureIgnoreCase) < 0);
                }
            }


            // Reached for items that are neither tab nor workspace models, or for an unmatched
            // view type such as null before one is chosen.
            return FilterText.IsNullOrEmpty() || value.ToString().IndexOf(FilterText, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        /// <summary> Executes the clear filter command action. </summary>
        private void ExecuteClearFilterCommand() {
            // Setting the text to null through the property also refreshes the filter.
            FilterText = null;
        }

        private void UsersList_SelectionChanged(SelectionChangedEventArgs e) {
            // Raises a change for SelectedSavedViews, which makes bindings re-read it and rebuild
            // the items, then filters them for the new user.
            NotifyPropertyChanged(nameof(SelectedSavedViews));
            RefreshFilter();
        }

        /// <summary> Gets or sets the filter text. </summary>
        /// <value> The filter text. </value>
        public string FilterText {
            get { return _filterText; }
            set {
                // The placeholder text shown in the search box is never taken as a filter.
                if(!string.Equals(value, PhoenixStrings.ViewsFilterText)) {
                    // The filter is refreshed only when the value actually changes.
                    if(base.Set(ref _filterText, value)) {
                        RefreshFilter();
                    }
                }
            }
        }

        /// <summary> Executes the TabList MouseDblClk action. </summary>
        /// <param name="e"> The MouseEventArgs instance containing the event data. </param>
        private void TabList_MouseDblClk(MouseEventArgs e) {
            // Only a bare Control press aborts here; Control combined with other modifiers still
            // opens the view.
            if(Keyboard.Modifiers == ModifierKeys.Control) {
                // prevent workspace double tab creation when holding down control key
                return;
            }

            var originalSource = e.OriginalSource as UIElement;

            // Walks up from the clicked element, so a double click anywhere inside an item opens
            // it, and clicks outside any item do nothing.
            var listBoxItem = originalSource.FindVisualParent<ListBoxItem>();
            if(!(originalSource is null) && !(listBoxItem is null)) {
                // Determine if the selected saved view is a Tab or Workspace
                var tabDefinitionModel = listBoxItem.DataContext as SavedTabDefinitionModel;
                if(!(tabDefinitionModel is null)) {
                    // A tab with a definition is opened through that definition. Otherwise a clone
                    // is opened in a new window, so the saved model's Tab is never handed on.
                    if(tabDefinitionModel.TabDefinition != null) {
                        _workspaceManager.OpenTab(tabDefinitionModel.TabDefinition, LaunchContentSourceTriggerType.MOUSE_DOUBLE_CLICK, null, false, null);
                    } else {
                        // Need to create new tab definition since Tab on saved tab model can't be a reference
                        var newTab = (ISerTab) ((ICloneable) tabDefinitionModel.Tab).Clone();
                        // The new-window flag is the inverse of whether the "show normal" key is
                        // held.
                        _workspaceManager.OpenNewTabWindow(newTab, null, !_workspaceManager.IsShowNormalKeyDown(), LaunchContentSourceTriggerType.MOUSE_DOUBLE_CLICK);
                    }
                } else {
                    var savedWorkspaceDefinition = listBoxItem.DataContext as SavedWorkspaceDefinitionModel;
                    if(!(savedWorkspaceDefinition is null)) {
                        _workspaceManager.OpenWorkspace(savedWorkspaceDefinition.Workspace);
                    }
                }
            }
        }
    }
}
