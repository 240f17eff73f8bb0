using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Shared.Messages;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Messages;
using Dranetia.Phoenix.UI.ViewModel;

namespace Dranetia.Phoenix.UI.Prime.ScreenArranger
{
    /// <summary>
    /// View model for the saved-workspace list: a sorted, filtered view over the workspace
    /// manager's workspace definitions (by name and by owner category, like the tab list). Filter
    /// changes are written back to the workspace manager so they survive a reload.
    /// </summary>
    public class WorkspaceListViewModel : SeViewModelBase, IMissionControlRefresh
    {
        private readonly TabWorkspaceHelper _tabWorkspaceHelper = new TabWorkspaceHelper();
        private readonly IWorkspaceManager _workspaceManager;
        private readonly IGlobalWindowManager _globalWindowManager;
        private readonly ISecurityManager _securityManager;
        private readonly ILoginManager _loginManager;
        private readonly IMessenger _messenger;

        private ListCollectionView _savedWorkspacesView;
        private WorkspaceDefinitionModel _selectedWorkspace;
        private bool _deferRefresh;
        private string _filterText;
        private int _selectedCategoryIndex;
        private string _loadingText;

        /// <summary>
        /// Toggle preservation of filter data.
        /// Defaults to true.
        /// </summary>
        protected bool PersistFilterData { get; set; } = true;

        public WorkspaceListViewModel(
            IWorkspaceManager workspaceManager,
            IGlobalWindowManager globalWindowManager,
            ISecurityManager securityManager,
            ILoginManager loginManager,
            IMessenger messenger)
        {
            _workspaceManager = workspaceManager;
            _globalWindowManager = globalWindowManager;
            _securityManager = securityManager;
            _loginManager = loginManager;
            _messenger = messenger;

            // Messages are registered against this instance, and a logoff message runs Cleanup on
            // it.
            _messenger.Register<WorkspaceManagerReLoadedMessage>(this, ReceiveWorkspaceManagerReloadedMessage);
            _messenger.Register<NewWorkspaceSavedMessage>(this, NewWorkspaceSavedMessageReceived);
            _messenger.Register<UserLogoffMessage>(this, UserLogoffMessageReceived);

            RefreshCommand = new AsyncDelegateCommand(ExecuteRefreshCommand, CanExecuteRefreshCommand);
            LaunchWorkspaceCommand = new RelayCommand<WorkspaceDefinitionModel>(ExecuteLaunchWorkspaceCommand);
            EditCommand = new RelayCommand(ExecuteEditCommand, CanExecuteEditCommand);
            DeleteCommand = new AsyncDelegateCommand(ExecuteDeleteCommand, CanExecuteDeleteCommand);

            // The field is set directly rather than through the property, so construction neither
            // writes the default back to the manager's filter nor refreshes a view that doesn't
            // exist yet.
            _selectedCategoryIndex = DefaultCategoryIndex;
        }

        public ICommand RefreshCommand { get; }

        public RelayCommand<WorkspaceDefinitionModel> LaunchWorkspaceCommand { get; }

        public RelayCommand EditCommand { get; }

        public AsyncDelegateCommand DeleteCommand { get; }

        public string FilterText
        {
            get { return _filterText; }
            set
            {
                // Set returns false for an unchanged value, so assigning the same text again
                // neither persists nor refreshes.
                if (Set(ref _filterText, value))
                {
                    // When the manager has no filter object, the text stays local to this view
                    // model and is not kept across a reload.
                    if (PersistFilterData && _workspaceManager.WorkspaceListFilter != null)
                    {
                        _workspaceManager.WorkspaceListFilter.FilterText = _filterText;
                    }
                    RefreshWorkspacesView();
                }
            }
        }

        public int SelectedCategoryIndex
        {
            get { return _selectedCategoryIndex; }
            set
            {
                // As with FilterText, an unchanged index does nothing, and a missing filter object
                // keeps the index local.
                if (Set(ref _selectedCategoryIndex, value))
                {
                    if (PersistFilterData && _workspaceManager.WorkspaceListFilter != null)
                    {
                        _workspaceManager.WorkspaceListFilter.CategoryType = _selectedCategoryIndex;
                    }
                    RefreshWorkspacesView();
                }
            }
        }

        public ListCollectionView SavedWorkspacesView
        {
            get { return _savedWorkspacesView; }
            private set { Set(ref _savedWorkspacesView, value); }
        }

        public WorkspaceDefinitionModel SelectedWorkspace
        {
            get { return _selectedWorkspace; }
            set
            {
                if (Set(ref _selectedWorkspace, value))
                {
                    EditCommand.RaiseCanExecuteChanged();
                    DeleteCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string LoadingText
        {
            get { return _loadingText; }
            set { Set(ref _loadingText, value); }
        }

        /// <summary>
        /// The default category depends on whether multiple sites are configured.
        /// </summary>
        private int DefaultCategoryIndex => _tabWorkspaceHelper.GetDefaultCategoryIndex(MultiSite);

        /// <summary>
        /// A missing configuration counts as single-site.
        /// </summary>
        private bool MultiSite => _loginManager.ConfigurationModel?.UseMultipleSites ?? false;

        private string UserUpn => _securityManager.SerUser?.UPN;

        private void ReceiveWorkspaceManagerReloadedMessage(WorkspaceManagerReLoadedMessage obj)
        {
            // Each filter setter below would refresh the old view. The flag suppresses those
            // refreshes so the view refreshes once, in the finally block, after the rebuild.
            // Assigning the values read from the manager writes the same values back to it.
            _deferRefresh = true;
            try
            {
                if (PersistFilterData && _workspaceManager.WorkspaceListFilter != null)
                {
                    FilterText = _workspaceManager.WorkspaceListFilter.FilterText;
                    SelectedCategoryIndex = _workspaceManager.WorkspaceListFilter.CategoryType;
                }
                PopulateSavedWorkspaces();
            }
            finally
            {
                _deferRefresh = false;
                // Runs even if the rebuild throws, so the flag is cleared and later refreshes are
                // not blocked.
                RefreshWorkspacesView();
            }
        }

        /// <summary>
        /// A newly saved workspace is selected and scrolled into view.
        /// </summary>
        private void NewWorkspaceSavedMessageReceived(NewWorkspaceSavedMessage msg)
        {
            PopulateSavedWorkspaces();
            // Enumerating the view yields only items that pass the current filter, so a saved
            // workspace hidden by the filter is neither selected nor scrolled to. Matching is by
            // Id, not by reference.
            var saved = SavedWorkspacesView?.Cast<WorkspaceDefinitionModel>()
                .FirstOrDefault(w => w.SerWorkspace != null && msg.Workspace != null && w.Id == msg.Workspace.Id);
            if (saved != null)
            {
                SelectedWorkspace = saved;
                _messenger.Send(new ScrollIntoViewMessage(saved), this);
            }
        }

        private void UserLogoffMessageReceived(UserLogoffMessage obj)
        {
            Cleanup();
        }

        private void PopulateSavedWorkspaces()
        {
            var preSelected = SelectedWorkspace;
            // The definitions are copied into a new list, so the view reflects changes to the
            // manager's definitions only when it is rebuilt here.
            var view = new ListCollectionView(new List<WorkspaceDefinitionModel>(_workspaceManager.WorkspaceDefinitions));
            view.SortDescriptions.Add(new SortDescription(nameof(WorkspaceDefinitionModel.Name), ListSortDirection.Ascending));
            // Assigning Filter applies it to the new view at once, using the current text and
            // category.
            view.Filter = FilterPredicate;
            SavedWorkspacesView = view;

            if (preSelected != null)
            {
                // The previous selection is restored by Id. If it is now filtered out or gone, the
                // selection becomes null.
                SelectedWorkspace = view.Cast<WorkspaceDefinitionModel>().FirstOrDefault(w => w.Id == preSelected.Id);
            }
        }

        private bool FilterPredicate(object item)
        {
            if (!(item is WorkspaceDefinitionModel workspace))
            {
                return false;
            }

            // With no signed-in user every workspace is hidden, since category filtering compares
            // owners with the user's UPN.
            if (_securityManager.SerUser == null)
            {
                return false;
            }

            if (!_tabWorkspaceHelper.SelectedCategoryFilterPredicate(SelectedCategoryIndex, workspace.Owner, UserUpn, MultiSite))
            {
                return false;
            }

            // Empty filter text shows everything. Otherwise the name must contain the text,
            // ignoring case in the current culture, with a null name treated as empty; for example
            // "lob" matches "Main Lobby".
            return FilterText.IsNullOrEmpty() ||
                   (workspace.Name ?? string.Empty).IndexOf(FilterText, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        private void RefreshWorkspacesView()
        {
            // Skipped before any view exists and while a reload defers refreshing.
            if (SavedWorkspacesView == null || _deferRefresh)
            {
                return;
            }
            // Refresh can disturb the bound selection, so it is put back, but only when the item
            // is still visible after filtering.
            var preSelected = SelectedWorkspace;
            SavedWorkspacesView.Refresh();
            if (preSelected != null && SavedWorkspacesView.Contains(preSelected))
            {
                SelectedWorkspace = preSelected;
            }
        }

        /// <summary>
        /// Opens the workspace the way a keyboard shortcut does; the launch is announced so the
        /// quick launch bar closes its popup.
        /// </summary>
        private void ExecuteLaunchWorkspaceCommand(WorkspaceDefinitionModel workspace)
        {
            // A null command parameter falls back to the current selection.
            workspace = workspace ?? SelectedWorkspace;
            if (workspace?.SerWorkspace == null)
            {
                return;
            }

            _workspaceManager.OpenWorkspace(workspace.SerWorkspace);
            _messenger.Send(new ItemLaunchedMessage(workspace, this));
        }

        private bool CanExecuteEditCommand()
        {
            return SelectedWorkspace?.HasSaveWorkspacePermission ?? false;
        }

        private void ExecuteEditCommand()
        {
            _globalWindowManager.ShowWorkspaceEditWindow(SelectedWorkspace);
        }

        private bool CanExecuteDeleteCommand()
        {
            return SelectedWorkspace != null;
        }

        private async Task ExecuteDeleteCommand()
        {
            // Captured once so the confirmation and the delete act on the same workspace.
            var selectedWorkspace = SelectedWorkspace;
            if (selectedWorkspace == null)
            {
                return;
            }

            // A dialog closed without a choice returns null, which counts as No.
            bool result = _globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(
                PhoenixStrings.DeleteTabConfirmationHeader,
                string.Format(PhoenixStrings.DeleteTabConfirmationDescription, selectedWorkspace.Name),
                new DialogButtonModel(PhoenixStrings.OkButton),
                new DialogButtonDefaultCancel())).GetValueOrDefault();
            if (!result)
            {
                return;
            }

            try
            {
                // Failures of the delete or of starting the reload are only logged, and the user
                // gets no message.
                await _workspaceManager.DeleteWorkspaceDefinitionAndWorkspace(selectedWorkspace);

                // The reloaded message then rebuilds this list.
                _workspaceManager.ReloadWorkspacesAndTabsAsync().RunAsync();
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }

        private bool CanExecuteRefreshCommand()
        {
            // Refresh is disabled while LoadingText is set, that is, while a reload is running.
            return LoadingText.IsNullOrEmpty();
        }

        private async Task ExecuteRefreshCommand()
        {
            LoadingText = PhoenixStrings.LoadingText;
            try
            {
                await _workspaceManager.ReloadWorkspacesAsync();
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
            finally
            {
                // Cleared in finally so the command becomes available again even after a failed
                // reload.
                LoadingText = null;
            }
        }
    }
}
