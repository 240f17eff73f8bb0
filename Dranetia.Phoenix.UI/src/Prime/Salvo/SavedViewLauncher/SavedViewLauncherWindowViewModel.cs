/*
 * Lets the user send a saved tab or workspace to one or more destinations on a connected system,
 * then tracks each destination's reply status. The constructor wires the commands, sorts and
 * groups the saved-view list, and subscribes to the view model's own PropertyChanged. It then
 * starts loading the permitted systems in the background and loads the saved views right away.
 * Choosing a system reloads its destinations, and choosing a saved view resets their statuses.
 * Launching reloads definitions from the server and passes this instance to LaunchViews as the
 * reply handler. HandleReplyStatus then moves each selected destination through its statuses under
 * a lock.
 */
#region Using statements

using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Components.ComboBoxes;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Prime.Salvo.Models;
using Dranetia.Phoenix.UI.Prime.Salvo.SavedViews;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Keyboard;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;

#endregion Using statements

namespace Dranetia.Phoenix.UI.Prime.Salvo.SavedViewLauncher
{
    public class SavedViewLauncherWindowViewModel : SeViewModelBase, IHandlesLaunchReplyStatus
    {
        #region Private Members

        /// <summary>
        /// Its default collection view is sorted by Name and grouped by ViewTypeGroupHeaderName in
        /// the constructor, so the order items are added in does not decide the order shown.
        /// </summary>
        private readonly ObservableCollection<SavedViewDefinitionModel> _availableSavedViews = new ObservableCollection<SavedViewDefinitionModel>();
        private readonly ObservableCollection<DestinationModel> _availableDestinations = new ObservableCollection<DestinationModel>();
        /// <summary>
        /// The destinations the user has picked; these are the launch targets and the only
        /// collection that HandleReplyStatus searches for matching replies.
        /// </summary>
        private readonly ObservableCollection<DestinationModel> _selectedDestinations = new ObservableCollection<DestinationModel>();
        private readonly ObservableCollection<SystemModel> _availableSystems = new ObservableCollection<SystemModel>();

        /// <summary>
        /// Serializes HandleReplyStatus, so two replies handled at once cannot interleave their
        /// reads and writes of destination statuses.
        /// </summary>
        private readonly object _handleReplyLock = new object();

        private readonly ISavedViewManager _savedViewManager;
        private readonly ITabLayoutManager _tabLayoutManager;
        private readonly IWorkspaceManager _workspaceManager;
        private readonly ISecurityManager _securityManager;
        private readonly IKeyboardShortcutManager _keyboardShortcutManager;
        private readonly IGlobalWindowManager _globalWindowManager;
        private readonly ILoginManager _loginManager;

        private SavedViewDefinitionModel _selectedSavedView;
        private bool _isCurrentlyExecutingLaunchCommand;

        /// <summary>
        /// When true, launched destinations start at PendingDisplay instead of PendingAcceptance,
        /// and the flag is also passed on to LaunchViews.
        /// </summary>
        private bool _forceViewAcceptance;

        private SystemModel _selectedSystem;

        /// <summary>
        /// Bumped by each PopulateDestinations call. A load in flight compares its captured value
        /// after every await and stops if a newer load has started. Example: picking system A
        /// (version 1) and then B (version 2) while A's device query is pending makes A's load
        /// return when it resumes, so A's devices never mix into B's list.
        /// </summary>
        private int _destinationsLoadVersion;

        /// <summary>
        /// When true, a view that is found deleted after the server reload is still launched from
        /// the locally held definition once the dialog is shown; when false, the list is rebuilt
        /// and the launch stops.
        /// </summary>
        public bool CanLaunchDeletedViews;

        #endregion Private Members

        #region Commmands

        public RelayCommand ClearBothListsCommand { get; private set; }
        public RelayCommand LaunchCommand { get; private set; }
        public RelayCommand<DestinationModel> DeleteDestinationCommand { get; private set; }
        public RelayCommand<ItemSelectedEventArgs> DestinationSelectedCommand { get; private set; } 

        #endregion Commmands

        public SavedViewLauncherWindowViewModel(ISavedViewManager savedViewManager, ITabLayoutManager tabLayoutManager,
            IWorkspaceManager workspaceManager, ISecurityManager securityManager, IKeyboardShortcutManager keyboardShortcutManager,
            IGlobalWindowManager globalWindowManager, ILoginManager loginManager)
        {
            _savedViewManager = savedViewManager;
            _tabLayoutManager = tabLayoutManager;
            _workspaceManager = workspaceManager;
            _securityManager = securityManager;
            _keyboardShortcutManager = keyboardShortcutManager;
            _globalWindowManager = globalWindowManager;
            _loginManager = loginManager;

            // Clear is enabled while either a saved view or any destination is selected, but
            // running it only clears the destinations and resets their statuses.
            ClearBothListsCommand = new RelayCommand(ExecuteClearSelectedDestinationsCommand, CanExecuteClearSelectedDestinationsCommand);
            // CanExecuteLaunchCommand is re-checked through RaiseCanExecuteChanged whenever
            // IsCurrentlyExecutingLaunchCommand changes value.
            LaunchCommand = new RelayCommand(ExecuteLaunchCommand, CanExecuteLaunchCommand);
            DeleteDestinationCommand = new RelayCommand<DestinationModel>(ExecuteDeleteDestinationCommand);
            DestinationSelectedCommand = new RelayCommand<ItemSelectedEventArgs>(ExecuteDestinationSelectedCommand);

            // Sorting and grouping are set on the default view of the collection, which is the
            // view a binding straight to AvailableSavedViews displays.
            AddCollectionViewSort(_availableSavedViews, "Name", ListSortDirection.Ascending);
            AddCollectionViewGroup(_availableSavedViews, "ViewTypeGroupHeaderName");

            // Subscribing before the lists are filled means the SelectedSystem changes made while
            // systems load already trigger the destination load through this handler.
            PropertyChanged += SavedViewLauncherViewModel_PropertyChanged;

            // Systems load fire-and-forget, so AvailableSystems may still be filling after the
            // constructor returns; saved views, in contrast, are filled synchronously.
            PopulateSystemsAsync().RunAsync();
            PopulateSavedViews();
        }

        /// <summary>
        /// Rebuilds AvailableSystems from the connected sites, keeping only systems where the user
        /// has AddClientEvent permission; permissions are awaited one system at a time, so the list
        /// grows in site order.
        /// </summary>
        private async Task PopulateSystemsAsync()
        {
            // Setting the selection to null does not start a destination load, because the
            // PropertyChanged handler ignores a null system.
            SelectedSystem = null;
            AvailableSystems.Clear();

            foreach (var system in _securityManager.Repository.ConnectionStore.GetConnectedSites())
            {
                if (await _securityManager.Repository.Events.HasAddClientEventPermission(system.SystemId))
                {
                    AvailableSystems.Add(system);
                }
                else
                {
                    Log.Debug($"Skipping system \"{system.Name}\" due to lack of AddClientEvent permission.");
                }
            }

            // With exactly one permitted system it is picked automatically, which loads its
            // destinations through the PropertyChanged handler; with zero or several the user must
            // choose.
            if (AvailableSystems.Count == 1)
            {
                SelectedSystem = AvailableSystems.First();
            }

            // AreMultipleSystemsAvailable is computed from the count and has no notification of
            // its own, so it is raised by hand once the list is final.
            NotifyPropertyChanged("AreMultipleSystemsAvailable");
        }

        /// <summary>
        /// Clears/reloads AvailableDestinations,
        /// Retrieves all devices of the selected system and the 
        /// numbered Monitors of each device.
        /// </summary>
        private async Task PopulateDestinations()
        {
            // Both lists are emptied on every call, so destinations picked for the previous system
            // are dropped even if the new load ends early.
            SelectedDestinations.Clear();
            AvailableDestinations.Clear();

            // The system is captured together with the version, so a later change of
            // SelectedSystem cannot switch which system this load queries or tags destinations
            // with.
            var loadVersion = ++_destinationsLoadVersion;
            var system = SelectedSystem;

            if (system == null)
            {
                Log.Debug($"no selected System");
                return;
            }

            var devices = await _securityManager.Repository.Devices.GetUiAndMonitorDevicesAsync(null, system.SystemId);
            // Staleness check after each await: if another load began meanwhile, this one adds
            // nothing more.
            if (loadVersion != _destinationsLoadVersion) { return; }

            foreach (var device in devices.OrderBy(d => d.Name))
            {
                var newDestinationModel = new DestinationModel(device, system);

                var monitors = await device.GetMonitorsAsync();
                if (loadVersion != _destinationsLoadVersion) { return; }
                // Only monitors numbered above zero count as addressable; the rest are dropped
                // before both the wall check and the monitor loop.
                monitors = monitors
                    .Where(sm => { return sm.Number > 0; })
                    .ToList();

                // The device itself is listed, if editable, unless it is a monitor wall that has
                // at least one numbered monitor. So a wall with monitors 1 and 2 yields just two
                // monitor entries, while a device that is not a wall yields itself plus each
                // editable monitor.
                if (!newDestinationModel.IsMonitorWall || monitors.Count == 0)
                {
                    if (device.CanEdit)
                    {
                        AvailableDestinations.Add(newDestinationModel);
                    }
                }

                foreach (var monitor in monitors.OrderBy(mon => mon.Number))
                {
                    if (monitor.CanEdit)
                    {
                        // Each monitor entry is a separate DestinationModel over the same device,
                        // told apart by MonitorId set to the monitor number as text, for example
                        // "2"; HandleReplyStatus matches replies on this string.
                        DestinationModel monitorModel = new DestinationModel(device, system);
                        monitorModel.SerDestination.MonitorId = monitor != null ? monitor.Number.ToString() : null;
                        AvailableDestinations.Add(monitorModel);
                    }
                }
            }
        }

        /// <summary>
        /// Adds only explicitly saved workspace definitions, ordered by name; it returns quietly
        /// when the manager or its definition list is null.
        /// </summary>
        private void PopulateSavedWorkspaces()
        {
            if (_workspaceManager == null || _workspaceManager.WorkspaceDefinitions == null) { return; }

            var savedWorkspaceDefinitions = _workspaceManager.WorkspaceDefinitions.Where(t => t.IsExplicitlySaved).OrderBy(t => t.Name).ToList();

            foreach (var workspaceDefinition in savedWorkspaceDefinitions)
            {
                var savedWorkspaceDefinitionModel = new SavedWorkspaceDefinitionModel(workspaceDefinition);
                AvailableSavedViews.Add(savedWorkspaceDefinitionModel);
            }
        }

        /// <summary>
        /// Empties the list and clears the selection, then appends workspaces and then tabs; the
        /// displayed order still comes from the view's Name sort.
        /// </summary>
        private void PopulateSavedViews()
        {
            if (AvailableSavedViews != null)
            {
                AvailableSavedViews.Clear();
                SelectedSavedView = null;
            }

            PopulateSavedWorkspaces();
            PopulateSavedTabs();
        }

        private void PopulateSavedTabs()
        {
            if (_workspaceManager == null || _workspaceManager.TabDefinitions == null) { return; }

            IList<TabDefinitionModel> savedTabDefinitions = new List<TabDefinitionModel>();
            // A null SerSystem counts as having no playback permission, so investigation tabs are
            // then left out.
            if (_securityManager.SerSystem?.HasPlaybackPermission ?? false)
            {
                // If user has playback permission include Investigation tabs
                savedTabDefinitions = _workspaceManager.TabDefinitions.OrderBy(t => t.Name).ToList();
            }
            else
            {
                // Users without playback permission should not be offered Investigation tabs
                // Only list saved Tabs 
                savedTabDefinitions =
                    (from t in _workspaceManager.TabDefinitions where t.TabType != TabType.Investigation select t)
                    .OrderBy(t => t.Name).ToList();
            }
            foreach (var tabDefinition in savedTabDefinitions)
            {
                var savedTabDefinitionModel = new SavedTabDefinitionModel(tabDefinition);
                // The user icon shows only for tabs owned by someone other than the current user
                // that are also not global views.
                savedTabDefinitionModel.IsUserIconVisible = !(savedTabDefinitionModel.Owner == _workspaceManager.CurrentUser.Name) && savedTabDefinitionModel.IsGlobalView == false;
                savedTabDefinitionModel.IsSequence = tabDefinition.IsSequence;
                AvailableSavedViews.Add(savedTabDefinitionModel);
            }
        }

        /// <summary>
        /// Returns false without adding when an entry with an equal Id is already present;
        /// object.Equals compares the Ids by value and also allows null.
        /// </summary>
        private bool TryAddToAvailableSavedViews(SavedViewDefinitionModel viewDefinition)
        {
            // Do not add a view whose Id is already present.
            if (AvailableSavedViews.Any(view => Equals(view.Id, viewDefinition.Id))) { return false; }

            AvailableSavedViews.Add(viewDefinition);
            return true;
        }

        private static void AddCollectionViewGroup(ICollection collection, string groupPropertyName)
        {
            // The cast assumes the default view of the collection is a CollectionView.
            CollectionView collectionView = (CollectionView)CollectionViewSource.GetDefaultView(collection);
            PropertyGroupDescription groupKeyDescription = new PropertyGroupDescription(groupPropertyName);
            collectionView.GroupDescriptions.Add(groupKeyDescription);
        }

        private static void AddCollectionViewSort(ICollection collection, string sortPropertyName, ListSortDirection sortDirection)
        {
            CollectionView collectionView = (CollectionView)CollectionViewSource.GetDefaultView(collection);
            SortDescription sortDescription = new SortDescription(sortPropertyName, sortDirection);
            collectionView.SortDescriptions.Add(sortDescription);
        }

        /// <summary>
        /// Puts the given model in place of any entry with the same name, compared ordinally and
        /// case-sensitively, and selects it; a null model is ignored.
        /// </summary>
        public void AddToSavedViewsCollectionAndMakeSelected(SavedViewDefinitionModel model)
        {
            if (model == null) { return; }

            // Since this is a saved view it is no longer considered a global view
            model.IsGlobalView = false;

            // if this exists remove it first so that it is the newest layout,
            // workspace
            var viewModel = AvailableSavedViews.Where(sv => string.Equals(sv.Name, model.Name)).FirstOrDefault();
            if (viewModel != null)
            {
                AvailableSavedViews.Remove(viewModel);
            }

            // After the same-named entry is removed, this guard still stops a second copy if the
            // model itself is already listed under another name.
            if (!AvailableSavedViews.Contains(model))
            {
                AvailableSavedViews.Add(model);
            }

            SelectedSavedView = model;
        }

        /// <summary>
        /// Adds the chosen destination once; duplicates are ignored.
        /// CommandManager.InvalidateRequerySuggested asks WPF to re-query command states, so Launch
        /// and Clear can become enabled.
        /// </summary>
        private void ExecuteDestinationSelectedCommand(ItemSelectedEventArgs e)
        {            
            DestinationModel destinationModel = e.Item as DestinationModel;            
            if (destinationModel != null && !SelectedDestinations.Contains(destinationModel))
            {
                SelectedDestinations.Add(destinationModel);
                CommandManager.InvalidateRequerySuggested();
            }
        }

        private void ExecuteDeleteDestinationCommand(DestinationModel destinationModel)
        {
            if (destinationModel != null)
            {
                // The status is reset even if the destination is not in the selection, so any
                // status shown for it is cleared.
                destinationModel.Status = DestinationStatus.Unknown;

                if (SelectedDestinations.Contains(destinationModel))
                {
                    SelectedDestinations.Remove(destinationModel);
                }
            }
        }

        private bool CanExecuteClearSelectedDestinationsCommand() => 
            SelectedSavedView != null || (SelectedDestinations != null && SelectedDestinations.Count > 0);

        /// <summary>
        /// Statuses are reset across AvailableDestinations, not only the ones just cleared from the
        /// selection.
        /// </summary>
        private void ExecuteClearSelectedDestinationsCommand()
        {
            SelectedDestinations.Clear();
            ClearAllDestinationsStatus();
        }

        /// <summary>
        /// Launch needs no launch already running, a selected saved view and at least one selected
        /// destination.
        /// </summary>
        private bool CanExecuteLaunchCommand() =>
            !IsCurrentlyExecutingLaunchCommand && SelectedSavedView != null && (SelectedDestinations != null && SelectedDestinations.Count > 0);

        /// <summary>
        /// The finally block clears the running flag on every exit, including the early returns
        /// after a deleted-view dialog.
        /// </summary>
        private async void ExecuteLaunchCommand()
        {
            try
            {
                // Raising the flag disables Launch at once, so a second click cannot start an
                // overlapping launch while the awaits below are pending.
                IsCurrentlyExecutingLaunchCommand = true;

                List<ISerTab> tabs = new List<ISerTab>();
                List<ISerWorkspace> workspaces = new List<ISerWorkspace>();

                if (SelectedSavedView is SavedTabDefinitionModel tabDef)
                {
                    // Refresh tabs from server before going any further
                    if (SelectedSavedView.Name != PhoenixStrings.CurrentTabText 
                        && SelectedSavedView.Name != PhoenixStrings.CurrentInvestigationTabText
                        && SelectedSavedView.Id != Guid.Empty)
                    {
                        // After reloading, the tab is found again by TabID, so the launch uses the
                        // server's latest definition instead of the cached one.
                        await _workspaceManager.ReloadTabsAsync();
                        // Make sure this tab still exists
                        TabDefinitionModel tabModelDefinitionModel = null;
                        if (_workspaceManager.TabDefinitions != null)
                        {
                            tabModelDefinitionModel = _workspaceManager.TabDefinitions.FirstOrDefault(t => t.TabID == SelectedSavedView.Id);
                        }

                        if (tabModelDefinitionModel == null)
                        {// tab not present, inform user it has been deleted
                            // TabType.Tab gets tab wording; any other tab type gets investigation
                            // wording.
                            string deletionErrorTitle = tabDef.Tab.TabType == TabType.Tab ? PhoenixStrings.TabError : PhoenixStrings.InvestigationError;
                            string deletionErrorMessage = tabDef.Tab.TabType == TabType.Tab ? PhoenixStrings.SelectedTabDeleted : PhoenixStrings.SelectedInvestigationDeleted;
                            ConfirmationDialogViewModel confirmationDialog = new ConfirmationDialogViewModel(deletionErrorTitle, deletionErrorMessage,
                                new DialogButtonDefaultCancel(PhoenixStrings.OkButton));
                            _globalWindowManager.ShowConfirmationDialog(confirmationDialog);
                            if (CanLaunchDeletedViews)
                            {
                                tabs.Add(tabDef.Tab);
                            }
                            else
                            {
                                // Rebuilding the list drops the deleted entry, and returning skips
                                // the status changes and the launch itself.
                                PopulateSavedViews();
                                return;
                            }
                        }
                        else
                        {
                            tabs.Add(tabModelDefinitionModel.Tab);
                        }
                    }
                    else
                    {
                        tabs.Add(tabDef.Tab);
                    }
                }
                else if(SelectedSavedView is SavedWorkspaceDefinitionModel workspaceDef)
                {
                    // Refresh workspaces from server before going any further
                    await _workspaceManager.ReloadWorkspacesAsync();

                    // Make sure this workspace still exists
                    WorkspaceDefinitionModel workspaceModelDefinitionModel = null;
                    if (_workspaceManager.WorkspaceDefinitions != null)
                    {
                        // Unlike tabs, workspaces are always reloaded and checked by Id, with no
                        // exemption for current or unsaved entries.
                        workspaceModelDefinitionModel = _workspaceManager.WorkspaceDefinitions.FirstOrDefault(w => w.Id == SelectedSavedView.Id);
                    }

                    if (workspaceModelDefinitionModel == null)
                    { // workspace not present, inform user it has been deleted
                        ConfirmationDialogViewModel confirmationDialog = new ConfirmationDialogViewModel(PhoenixStrings.WorkspaceError, PhoenixStrings.SelectedWorkspaceDeleted,
                            new DialogButtonDefaultCancel(PhoenixStrings.OkButton));
                        _globalWindowManager.ShowConfirmationDialog(confirmationDialog);
                        if (CanLaunchDeletedViews)
                        {
                            // The deleted-view path launches the local workspaceDef.Workspace,
                            // while the found path uses SerWorkspace from the reloaded definition.
                            workspaces.Add(workspaceDef.Workspace);
                        }
                        else
                        {
                            PopulateSavedViews();
                            return;
                        }
                    }
                    else
                    {
                        workspaces.Add(workspaceModelDefinitionModel.SerWorkspace);
                    }

                }

                // Every selected destination gets its starting status before the launch call, so
                // the replies handled below can move it onward.
                if (ForceViewAcceptance)
                {
                    SetDestinationsStatusForAll(DestinationStatus.PendingDisplay);
                }
                else
                {
                    SetDestinationsStatusForAll(DestinationStatus.PendingAcceptance);
                }

                // Make sure to call this instance to use locally made updates to Tabs
                var successList = await _savedViewManager.LaunchViews(tabs, workspaces
                                , SelectedDestinations.Select(d => d.SerDestination).ToList(), ForceViewAcceptance, this);

                //Map server returned reply IDs to each selected destination
                foreach (var destination in SelectedDestinations)
                {
                    // Reply IDs are keyed by system id, so every destination on one system shares
                    // one id, and HandleReplyStatus tells them apart by device and monitor.
                    // Example: monitors 1 and 2 on system S both get S's reply id; a destination
                    // whose system is missing from the result gets Guid.Empty and the Error
                    // status.
                    if (successList.TryGetValue(destination.SerDestination.SystemId, out var replyId))
                    {
                        destination.CurrentRequestId = replyId;
                    }
                    else
                    {
                        destination.CurrentRequestId = Guid.Empty;
                        destination.Status = DestinationStatus.Error;
                    }
                }
            }
            finally
            {
                IsCurrentlyExecutingLaunchCommand = false;
            }
        }

        /// <summary>
        /// Maps one server reply onto the selected destinations that carry its reply id. A reply
        /// without a device id affects all of them; a reply with one affects only the entry whose
        /// device and monitor match.
        /// </summary>
        public void HandleReplyStatus(Guid replyId, LaunchReplyStatus status, string deviceId, string monitorId)
        {
            lock (_handleReplyLock)
            {
                // The query is deferred, so it runs again each time it is counted, iterated or
                // searched below.
                var matches = SelectedDestinations.Where(d => d.CurrentRequestId == replyId);
                Log.Debug($"{status}: {matches.Count()} destinations match replyId \"{replyId}\" (deviceId: {deviceId}, monitorId: {monitorId})");
                if (matches.Count() == 0) return;

                // A null device id marks a reply for the whole request. Timeout turns
                // ArrivedPendingAcceptance into Timeout, ArrivedPendingDisplay into Error, and
                // either pending status into Offline. LaunchError turns every match into Error,
                // and other reply kinds are ignored here.
                if (deviceId == null)
                {
                    foreach (DestinationModel instance in matches)
                    {
                        if (status == LaunchReplyStatus.Timeout)
                        {
                            if (instance.Status == DestinationStatus.ArrivedPendingAcceptance) instance.Status = DestinationStatus.Timeout;
                            else if (instance.Status == DestinationStatus.ArrivedPendingDisplay) instance.Status = DestinationStatus.Error;
                            else if (instance.Status == DestinationStatus.PendingAcceptance || instance.Status == DestinationStatus.PendingDisplay)
                                instance.Status = DestinationStatus.Offline;
                        }
                        else if (status == LaunchReplyStatus.LaunchError) instance.Status = DestinationStatus.Error;
                    }
                    return;
                }

                // Both the device UUID and the monitor id must match, so a reply for monitor "2"
                // touches only that monitor's entry.
                DestinationModel destinationModel = matches.FirstOrDefault(dm => (dm.SerDestination.DestinationUuid.Equals(deviceId) &&
                                                                                    dm.SerDestination.MonitorId == monitorId));
                if (destinationModel == null) return;

                // Arrived moves only a pending status to its arrived form. Accepted moves pending
                // or arrived acceptance to Accepted and pending or arrived display to Displayed.
                // Denied and LaunchError apply whatever the status was, and any other reply kind
                // with a device id changes nothing.
                switch (status)
                {
                    case LaunchReplyStatus.Accepted:
                        if (destinationModel.Status == DestinationStatus.ArrivedPendingAcceptance || destinationModel.Status == DestinationStatus.PendingAcceptance)
                            destinationModel.Status = DestinationStatus.Accepted;
                        else if (destinationModel.Status == DestinationStatus.ArrivedPendingDisplay || destinationModel.Status == DestinationStatus.PendingDisplay)
                            destinationModel.Status = DestinationStatus.Displayed;
                        break;
                    case LaunchReplyStatus.Arrived:
                        if (destinationModel.Status == DestinationStatus.PendingDisplay)
                            destinationModel.Status = DestinationStatus.ArrivedPendingDisplay;
                        else if (destinationModel.Status == DestinationStatus.PendingAcceptance)
                            destinationModel.Status = DestinationStatus.ArrivedPendingAcceptance;
                        break;
                    case LaunchReplyStatus.Denied:
                        destinationModel.Status = DestinationStatus.Denied;
                        break;
                    case LaunchReplyStatus.LaunchError:
                        destinationModel.Status = DestinationStatus.Error;
                        break;
                }
            }
        }

        #region Private Methods

        /// <summary>
        /// Resets every loaded destination, selected or not, to Unknown.
        /// </summary>
        private void ClearAllDestinationsStatus()
        {
            foreach (var destinationModel in AvailableDestinations)
            {
                destinationModel.Status = DestinationStatus.Unknown;
            }
        }

        #endregion Private Methods

        #region Event Handlers

        private void SavedViewLauncherViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changing the saved view resets the selected destinations' statuses and clears their
            // request ids, so late replies from an earlier launch match nothing.
            if (string.Equals(e.PropertyName, "SelectedSavedView"))
            {
                // if the Selected Changes, then we need to clear the destination header, 
                // staying out of the native refresh.
                SetDestinationsStatusForAll(DestinationStatus.Unknown, true);
            }
            else if (string.Equals(e.PropertyName, "SelectedSystem") && SelectedSystem != null)
            {
                // A null system is ignored; overlapping loads are settled by the version counter
                // in PopulateDestinations.
                PopulateDestinations().RunAsync();
            }
        }

        #endregion Event Handlers      

        #region Bindable Properties

        public ObservableCollection<SavedViewDefinitionModel> AvailableSavedViews => _availableSavedViews;
        public SavedViewDefinitionModel SelectedSavedView
        {
            get => _selectedSavedView;
            // Notification is raised on every set, even when the value is unchanged, unlike
            // SelectedSystem.
            set
            {
                _selectedSavedView = value;
                NotifyPropertyChanged("SelectedSavedView");
            }
        }

        /// <summary>
        /// A list of all available destinations that is loaded
        /// by the user selection of a connected site. This will
        /// collection will contain all destinations including Monitors
        /// that check positive for output permissions.
        /// </summary>
        public ObservableCollection<DestinationModel> AvailableDestinations => _availableDestinations;

        public ObservableCollection<DestinationModel> SelectedDestinations => _selectedDestinations;

        public bool ForceViewAcceptance
        {
            get => _forceViewAcceptance;
            set
            {
                _forceViewAcceptance = value;
                NotifyPropertyChanged("ForceViewAcceptance");
            }
        }

        public bool IsCurrentlyExecutingLaunchCommand
        {
            get { return _isCurrentlyExecutingLaunchCommand; }
            set
            {
                // Raising only on a real change avoids needless CanExecute re-checks when the same
                // value is set again.
                if (_isCurrentlyExecutingLaunchCommand != value)
                {
                    _isCurrentlyExecutingLaunchCommand = value;
                    NotifyPropertyChanged("IsCurrentlyExecutingLaunchCommand");
                    LaunchCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Computed from the count of AvailableSystems, so PopulateSystemsAsync raises its
        /// notification by hand once loading ends.
        /// </summary>
        public bool AreMultipleSystemsAvailable => _availableSystems.Count > 1;

        public SystemModel SelectedSystem
        {
            get => _selectedSystem;
            // MvvmLight's Set raises PropertyChanged only when the value differs, so reselecting
            // the same system does not reload destinations.
            set => Set(ref _selectedSystem, value);
        }

        public ObservableCollection<SystemModel> AvailableSystems => _availableSystems;

        #endregion Bindable Properties

        /// <summary>
        /// Applies one status to every selected destination; with clearRequestIDs true it also sets
        /// each CurrentRequestId to Guid.Empty, which stops later replies from matching them.
        /// </summary>
        private void SetDestinationsStatusForAll(DestinationStatus status, bool clearRequestIDs = false)
        {
            foreach(var destinationModel in SelectedDestinations)
            {
                destinationModel.Status = status;
                if (clearRequestIDs)
                {
                    destinationModel.CurrentRequestId = Guid.Empty;
                }
            }
        }
    }
}
