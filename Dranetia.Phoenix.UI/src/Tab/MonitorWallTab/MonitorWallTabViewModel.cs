/*
 * Drives a monitor wall tab: it loads the walls the user can see, keeps one selected wall, and
 * turns selection, navigation, drag-and-drop and call-up dialog input into requests to the monitor
 * wall manager or, for monitors shown on this machine, the local monitor service. Choosing a wall
 * repopulates cell layouts, creates or rebinds one MonitorCellInfo per monitor cell (keyed by
 * monitor id and cell index) and restores the cell selection. Selections are pushed to the server
 * with 1-based monitor and cell numbers and come back as MonitorCellSelectionChangedMessage, which
 * moves the navigator and informs the navigation manager. The selected cell's input mode
 * (navigation, playback, optical or digital PTZ) is derived from IsInNavigationInputMode together
 * with the cell's PTZ mode and playback state. Messenger handlers, several marshalled onto the
 * dispatcher, keep walls, positions, layouts and maximized cells in step with changes made
 * elsewhere.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GongSolutions.Wpf.DragDrop;
using NodaTime;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.DataTypes;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.Interfaces.Cell;
using Dranetia.Phoenix.Interfaces.Monitor;
using Dranetia.Phoenix.Interfaces.Plugins;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.Maps.Models;
using Dranetia.Phoenix.PluginHost.Extensions;
using Dranetia.Phoenix.PluginHost.Host;
using Dranetia.Phoenix.Shared.Messages;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Cell.Ptz;
using Dranetia.Phoenix.UI.Cell.Ptz.MonitorWall;
using Dranetia.Phoenix.UI.Events;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Monitors;
using Dranetia.Phoenix.UI.Playback;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Prime.SourceList;
using Dranetia.Phoenix.UI.Tab.Capabilities;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Tab.Navigation;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Enums;
using Dranetia.Serenity.Exceptions;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Interfaces.Transport;
using Dranetia.Serenity.Resources.Custom;
using Dranetia.Serenity.Utils;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Interfaces.Devices;
using Dranetia.Phoenix.Common.Components.MonitorWallDesignerControl;
using Dranetia.Phoenix.Common.Components.ComboBoxes;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;

namespace Dranetia.Phoenix.UI.Tab.MonitorWallTab
{
    /// <summary>
    /// A view model class that can be used to manipulate a Monitor Wall tab.
    /// </summary>
    public class MonitorWallTabViewModel : TabViewModelBase, IDropTarget, IMonitorWallCellSelector, ICallUpDialogViewModel, IMonitorViewerRegistry
    {
        /// <summary>
        /// Unix epoch in UTC; SendDataSourcesToCell treats a play anchor equal to it the same as no
        /// anchor, so such a source is loaded without a start time.
        /// </summary>
        private static readonly DateTime Epoch = DateTime.SpecifyKind(new DateTime(1970, 1, 1), DateTimeKind.Utc);
        private readonly IMonitorWallManager _monitorWallManager;
        private readonly ITabLayoutManager _tabLayoutManager;
        private readonly IRemoteMonitorService _remoteMonitorService;
        private readonly ILocalMonitorService _localMonitorService;
        private readonly IWorkspaceManager _workspaceManager;
        private readonly ILoginManager _loginManager;
        private readonly INavigationManager _navigationManager;
        private readonly IMessenger _messenger;
        private readonly ISecurityManager _securityManager;
        private readonly IDispatcher _dispatcher;
        private readonly MonitorWallTabEnvironment _monitorWallTabEnvironment;
        private MonitorWallModel _selectedMonitorWall;
        private IList<MonitorWallModel> _availableMonitorWalls;
        private bool _monitorWallsLoaded;
        private bool _isLoading;
        /// <summary>
        /// Supplied from outside through MonitorWallNavigator; until it is set GetSelectedCell
        /// returns null, so HasSelectedCell is false and most selection-dependent commands do
        /// nothing.
        /// </summary>
        private IMonitorWallCellNavigator _monitorWallNavigator;
        /// <summary>
        /// What RequestSelect last asked the server for. ReceiveMonitorCellSelectedMessage compares
        /// the monitor id and cell index with incoming selections, and ReceiveCellSelectedMessage
        /// uses the system id to reset this tab's server-side selection when another tab takes the
        /// selection, then clears the ids.
        /// </summary>
        private string _lastRequestedMonitorId;
        private int _lastRequestedCellIndex;
        private string _lastRequestedMonitorSystemId;
        /// <summary>
        /// One MonitorCellInfo per monitor cell, keyed by GetCellInfoKey. Entries survive wall
        /// switches and repopulation, are rebound to the current cell objects by PopulateCellInfo,
        /// and are disposed and removed only in UnloadTabAsync.
        /// </summary>
        private readonly ConcurrentDictionary<string, MonitorCellInfo> _cellInfo;
        private CellCallUpDialog _callUpDialog;
        private string _errorMessage;
        public IAsyncCommand ErrorMessageOkCommand { get; }

        /// <summary>
        /// Starts in navigation input mode. While false, the selected cell's input mode comes from
        /// its PTZ mode and playback state through GetCellInputMode.
        /// </summary>
        private bool _inNavigationMode = true;
        /// <summary>
        /// Serializes previous/next data source requests: LoadPreviousNextDataSource waits on it
        /// for up to one second and reopens it in a finally block. Created open; Cleanup disposes
        /// it and sets it to null.
        /// </summary>
        private AsyncGate _prevNextGate = new AsyncGate(initialState: true);
        /// <summary>
        /// Held for the lifetime of the view model; it calls CellCallUpDialogvisibilityChanged
        /// whenever IsCellCallUpDialogVisible is reported as changed.
        /// </summary>
        private readonly PropertyObserver<MonitorWallTabViewModel> _thisPropertyObserver; 

        /// <summary>
        /// Filled only when a typed camera number matches more than one camera; the dialog's
        /// duplicate-number drop-down shows this list.
        /// </summary>
        private readonly ObservableCollection<ISerDataSource> _callUpCameras = new ObservableCollection<ISerDataSource>();
        private ISerDataSource _selectedCallUpCamera;
        private string _callUpCameraFilterText;

        /// <summary>
        /// Set only while ShowMatchingCallUpCameras focuses and opens the duplicate-number
        /// drop-down, so that ExecuteInvalidateDuplicateNumberCommand ignores any calls made during
        /// that step.
        /// </summary>
        private bool _suppressInvalidateDuplicateNumberCommand;
       
        /// <summary>
        /// The <see cref="MonitorWallTabViewModel"/> constructor.
        /// </summary>
        /// <param name="tabEnvironment">Information required to initialize a tab.</param>
        public MonitorWallTabViewModel(MonitorWallTabEnvironment tabEnvironment) : base(tabEnvironment)
        {
            _monitorWallManager = tabEnvironment.MonitorWallManager;
            _tabLayoutManager = tabEnvironment.LayoutManager;
            _remoteMonitorService = tabEnvironment.RemoteMonitorService;
            _localMonitorService = tabEnvironment.LocalMonitorService;
            _monitorWallsLoaded = false;
            _workspaceManager = tabEnvironment.WorkspaceManager;
            _loginManager = tabEnvironment.LoginManager;
            _navigationManager = tabEnvironment.NavigationManager;
            _messenger = tabEnvironment.Messenger;
            _monitorWallTabEnvironment = tabEnvironment;
            _securityManager = tabEnvironment.SecurityManager;
            _cellInfo = new ConcurrentDictionary<string, MonitorCellInfo>();
            _dispatcher = tabEnvironment.Dispatcher;

            // IsCellCallUpDialogVisible has no backing field; its change notification is raised by
            // CellCallUpDialog_PropertyChanged when the dialog's overlay visibility changes, which
            // in turn reaches this handler.
            _thisPropertyObserver = new PropertyObserver<MonitorWallTabViewModel>(this)
                .RegisterHandler(vm => vm.IsCellCallUpDialogVisible, CellCallUpDialogvisibilityChanged);

            // Refresh is allowed only after the first load has finished and while no load is
            // running; both MonitorWallsLoaded and IsLoading raise CanExecuteChanged when they
            // change, so the button state follows them.
            RefreshCommand = new AsyncDelegateCommand(ExecuteRefreshCommand,
                () => MonitorWallsLoaded && !IsLoading);

            InvalidateDuplicateNumberCommand = new RelayCommand<string>(ExecuteInvalidateDuplicateNumberCommand);
            CallUpMenuEnterPressedCommand = new RelayCommand<string>(ExecuteCallUpMenuEnterPressedCommand);
            AssignDataSourceCommand = new RelayCommand<string>(ExecuteAssignCameraCommand);
            JumpToTimeCommand = new RelayCommand<string>(ExecuteJumpToTimeCommand);
            GoToPresetCommand = new RelayCommand<string>(ExecuteGoToPresetCommand);
            CallUpCameraSelectedCommand = new RelayCommand<ItemSelectedEventArgs>(ExecuteCallUpCameraSelectedCommand);
            // The messenger registrations route the call-up dialog request, cell selection
            // changes, monitor position changes, wall additions and removals, cell selection in
            // any tab, maximized cell changes and monitor updates to the matching Receive methods
            // below.
            _messenger.Register<ShowCellCallUpDialogMessage>(this, ReceiveShowCellCallUpDialogMessage);
            ErrorMessageOkCommand = new AsyncDelegateCommand(ExecuteErrorMessageOk);
            _messenger.Register<MonitorCellSelectionChangedMessage>(this, ReceiveMonitorCellSelectedMessage);
            _messenger.Register<MonitorPositionsChangedMessage>(this, ReceiveMonitorPositionsChangedMessage);
            _messenger.Register<MonitorWallAddRemoveMessage>(this, ReceiveMonitorWallAddRemoveMessage);
            _messenger.Register<CellSelectedMessage>(this, ReceiveCellSelectedMessage);
            _messenger.Register<MonitorMaximizedCellChangedMessage>(this, ReceiveMonitorMaximizedCellChangedMessage);
            _messenger.Register<MonitorUpdatedMessage>(this, ReceiveMonitorUpdatedMessage);
        }

        /// <summary>
        /// Monitors of the selected wall, skipping positions without a monitor; empty when no wall
        /// is selected or it has no positions.
        /// </summary>
        private IEnumerable<MonitorModel> SelectedMonitorWallMonitors => SelectedMonitorWall?.Positions?
            .Where(mp => mp.Monitor != null)
            .Select(p => p.Monitor) ?? Enumerable.Empty<MonitorModel>();

        /// <summary>
        /// Monitors across every available wall; a monitor placed on several walls appears once per
        /// position, so ReceiveMonitorUpdatedMessage updates each occurrence.
        /// </summary>
        private IEnumerable<MonitorModel> AllMonitorWallMonitors => AvailableMonitorWalls?
            .SelectMany(mwm => mwm.Positions)
            .Where(mp => mp.Monitor != null)
            .Select(p => p.Monitor) ?? Enumerable.Empty<MonitorModel>();

        /// <summary>
        /// The name of the active tab. This may be specified in a tab definition by the user.
        /// If the name is not specified, this property will return the name of the active
        /// monitor wall.
        /// </summary>
        public override string DisplayName => SelectedMonitorWall?.Name ?? PhoenixStrings.MonitorWallLabel;

        /// <summary>
        /// Definition for this tab. The definition is used to restore the tab in future sessions.
        /// </summary>
        public override ITabDefinitionModel TabDefinition { get; set; }

        #region ICellSelector Interface

        /// <summary>
        /// True if the tab has a selected cell; otherwise, false.
        /// </summary>
        public override bool HasSelectedCell => GetSelectedCell() != null;

        public string ErrorMessage
        {
            get => _errorMessage;
            set
            {
                // Empty text is stored as null, so ExecuteErrorMessageOk's string.Empty clears the
                // message to null and bindings see a single "no error" value.
                if (value.IsNullOrEmpty())
                    value = null;

                Set(ref _errorMessage, value);
            }
        }
        /// <inheritdoc cref="ICallUpDialogViewModel.CallUpDialog"/>
        public CellCallUpDialog CallUpDialog
        {
            get => _callUpDialog;
            set
            {
                if ( value != _callUpDialog )
                {
                    // The handler moves from the old dialog to the new one; removing before adding
                    // keeps a single subscription on the new dialog. Setting null, as
                    // UnloadTabAsync does, only detaches.
                    if ( _callUpDialog != null ) 
                        _callUpDialog.PropertyChanged -= CellCallUpDialog_PropertyChanged;

                    _callUpDialog = value;

                    if ( _callUpDialog != null )
                    {
                        _callUpDialog.PropertyChanged -= CellCallUpDialog_PropertyChanged;
                        _callUpDialog.PropertyChanged += CellCallUpDialog_PropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when the dialog has just become hidden and the navigator still reports a
        /// selected monitor and cell.
        /// </summary>
        private async void CellCallUpDialogvisibilityChanged(MonitorWallTabViewModel vm)
        {
            if (!IsCellCallUpDialogVisible)
            {
                MonitorWallNavigator.GetSelectedCell(out var monitor, out var cell);
                if (monitor != null && cell != null)
                {
                    // We need a small delay to let the dialog fully disappear. Without it, we get a
                    // NullReferenceException deep down in a MessageDispatcher within the MVVM Light code
                    // because messages sent while the dialog is visible are queued up. The UI isn't
                    // dispatching its events at that moment, so the queued messages start being
                    // delivered to this view model before the dialog is completely gone. The target
                    // type (messenger.Register<>()) is null at that point, because that's cleaned up as
                    // part of the CallUpDialog.Hide() call, and so we get the exception.
                    await Task.Delay(100);

                    // We have to re-select the cell	because all of the other methods on this class
                    // just push messages about the selection to the interprocess message queue which
                    // delivers it back to this tab instance. This is just for the prev/next in the call
                    // up menu, and doesn't get pushed to every client, leaving them all in a
                    // perpetually stale state. Unfortunately, in this case we have to push that message
                    // here to keep the other clients alive.
                    _navigationManager.SelectTabCell(new MonitorWallTabCell(this, monitor, cell), false);
                }
            }
        }

        /// <summary>
        /// Translates dialog property changes into this view model's own notifications: overlay
        /// visibility feeds IsCellCallUpDialogVisible (and through the property observer
        /// CellCallUpDialogvisibilityChanged), MonitorNumber feeds IsCellCallUpMonitorSelected.
        /// </summary>
        private void CellCallUpDialog_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(nameof(CellCallUpDialog.IsCellCallUpOverlayVisible)))
            {
                NotifyPropertyChanged(nameof(IsCellCallUpDialogVisible));
            }
            else if (e.PropertyName.Equals(nameof(CellCallUpDialog.MonitorNumber)))
            {
                NotifyPropertyChanged(nameof(IsCellCallUpMonitorSelected));
            }
        }

        /// <summary>
        /// Command that is being used to refresh the monitor wall designer control.
        /// </summary>
        public IAsyncCommand RefreshCommand { get; }
        #endregion

        /// <summary>
        /// The currently selected monitor wall.
        /// </summary>
        public MonitorWallModel SelectedMonitorWall
        {
            get => _selectedMonitorWall;
            set
            {
                // Only a real change triggers the rebuild. Layouts are populated first because
                // PopulateCellInfo and RestoreCellSelection then walk the monitors' cells. Setting
                // null only notifies DisplayName, since both populate loops see no monitors and
                // RestoreCellSelection returns on null.
                if (Set(ref _selectedMonitorWall, value))
                {
                    NotifyPropertyChanged(nameof(DisplayName));
                    PopulateCellLayouts();
                    PopulateCellInfo();
                    RestoreCellSelection(_selectedMonitorWall);
                }
            }
        }

        /// <summary>
        /// Private setter: changed by RequestSelect, the PTZ and playback toggles and
        /// CellInfo_OnIsLiveModeChanged. It is one flag for the tab and applies to whichever cell
        /// is selected.
        /// </summary>
        public bool IsInNavigationInputMode
        {
            get => _inNavigationMode;
            private set => Set(ref _inNavigationMode, value);
        }

        /// <summary>
        /// Key built from monitor id and cell index, e.g. monitor id "abc" and cell 3 give "abc_3".
        /// The same cell position on the same monitor maps to one entry whichever wall shows that
        /// monitor.
        /// </summary>
        private string GetCellInfoKey(MonitorCellModel cell)
        {
            return $"{cell.MonitorId}_{cell.Index}";
        }

        /// <summary>
        /// For each cell on the selected wall: ensures a PTZ manager, then creates or reuses the
        /// cell's MonitorCellInfo, sets it as the cell's DataContext and rebinds its playback
        /// manager to the current cell object and local video cell. Remote-control markers are then
        /// cleared and rebuilt from the wall's Selections.
        /// </summary>
        private void PopulateCellInfo()
        {
            foreach (var cell in SelectedMonitorWallMonitors.SelectMany(m => m.Cells))
            {
                if ( cell.MonitorWallCellPtzManager == null )
                {
                    cell.MonitorWallCellPtzManager = new MonitorWallCellPtzManager( cell, _monitorWallTabEnvironment );
                }
                var key = GetCellInfoKey(cell);
                var videoCell = LocalVideoCell(cell);
                // Event handlers are attached only in the add branch, so each key's info gets one
                // subscription however often this runs; the update branch only rebinds DataContext
                // and playback, keeping the info pointed at whichever cell object the wall now
                // holds.
                _cellInfo.AddOrUpdate(key, infoKey =>
                {
                    var ci = new MonitorCellInfo();
                    cell.DataContext = ci;
                    ci.SetPlaybackManager(_securityManager, cell, videoCell);
                    ci.OnLocalCellSourceChanged += CellInfo_OnLocalCellSourceChanged;
                    ci.OnIsLiveModeChanged += CellInfo_OnIsLiveModeChanged;
                    return ci;
                }, (infoKey, cellInfo) =>
                {
                    cell.DataContext = cellInfo;
                    cellInfo.SetPlaybackManager(_securityManager, cell, videoCell);
                    return cellInfo;
                });

                // Clearing here and re-adding in RestoreRemoteCellSelections keeps markers from
                // accumulating across repeated calls.
                cell.RemoveRemoteControlSelections();
            }

            RestoreRemoteCellSelections();
        }

        /// <summary>
        /// A change of a local cell's source rebuilds cell info for the whole selected wall, not
        /// just the sender's cell.
        /// </summary>
        private void CellInfo_OnLocalCellSourceChanged(object sender, MonitorCellModel e)
        {
            PopulateCellInfo();
        }
        /// <summary>
        /// Only the selected cell matters. If its preferred mode is now navigation (live, PTZ
        /// inactive), input mode is forced back to navigation; either way the new mode is broadcast
        /// and pushed to the server.
        /// </summary>
        private void CellInfo_OnIsLiveModeChanged(object sender, MonitorCellModel cell)
        {
            if (cell.IsSelected)
            {
                if (GetPreferredInputModeForCell(cell) == CellInputMode.NavigationInputMode)
                {
                    // Make sure that we are in NC-Mode
                    IsInNavigationInputMode = true;
                }
                NotifySelectedCellInputModeChanged(cell);
            }
        }
        private void PopulateCellLayouts()
        {
            foreach (var monitor in SelectedMonitorWallMonitors)
            {
                PopulateCellLayouts(monitor);
            }
        }

        /// <summary>
        /// Layout population is delegated to the monitor wall manager; the parameterless overload
        /// runs it for every monitor of the selected wall.
        /// </summary>
        private void PopulateCellLayouts(MonitorModel monitor)
        {
            _monitorWallManager.PopulateCellLayouts(monitor);
        }

        /// <summary>
        /// A collection of monitor walls that are available to this user.
        /// </summary>
        public IList<MonitorWallModel> AvailableMonitorWalls
        {
            get => _availableMonitorWalls;
            private set => Set(ref _availableMonitorWalls, value);
        }

        /// <summary>
        /// True if monitor walls have been loaded; otherwise, false.
        /// </summary>
        public bool MonitorWallsLoaded
        {
            get => _monitorWallsLoaded;
            set
            {
                // Raising CanExecuteChanged makes RefreshCommand re-read its predicate, which uses
                // this flag and IsLoading.
                if (Set(ref _monitorWallsLoaded, value))
                {
                    RefreshCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Indicates if the tab is waiting for the data to be loaded.
        /// </summary>
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                if (Set(ref _isLoading, value))
                {
                    RefreshCommand.RaiseCanExecuteChanged();
                }
            }
        }

        protected override void OnApplicationExit(ApplicationExitMessage obj)
        {
            // Cleanup pushes the selection reset and disposes the prev/next gate before the base
            // class handles the exit.
            Cleanup();
            base.OnApplicationExit(obj);
        }

        protected override TabCapabilities InitializeCapabilities()
        {
            return new Capabilities.MonitorWallTabCapabilities(this);
        }

        public override void DisplayCellOperationException(Exception ex)
        {
            // Only SerenityException values reach the error banner through DisplayException; any
            // other exception, or null, is just logged at debug level.
            var se = ex as SerenityException;
            if (se != null)
                DisplayException(se);
            else
                Log.Debug("Cell Operation Exception: " + ex?.Message);
        }

        private void DisplayException(SerenityException se)
        {
            if (se == null)
            {
                Log.Warn($"Serenity exception cannot be null!");
                return;
            }

            // Maps PTZ error codes to ErrorMessage. An internal PTZ failure is shown only when the
            // HTTP status is 503 Service Unavailable; codes not listed leave ErrorMessage
            // unchanged.
            switch (se.Code)
            {
                case SerenityCode.PtzOperationFailedInternal:
                    if (se.HttpCode == HttpStatusCode.ServiceUnavailable)
                    {
                        ErrorMessage = PhoenixStrings.PtzCommandFailed;
                    }

                    break;
                case SerenityCode.PtzCameraBusyByOperator:
                    ErrorMessage = PhoenixStrings.PtzCameraLocked;
                    break;
                case SerenityCode.PtzCommandDroppedByCameraBusy:
                    ErrorMessage = PhoenixStrings.PtzCameraLocked;
                    break;
                case SerenityCode.PtzRequiredResourceUnavailableUnswappedActionNotAllowed:
                    ErrorMessage = PhoenixStrings.PtzCameraUnavailable;
                    break;
                case SerenityCode.PtzOverrideRequired:
                    ErrorMessage = PhoenixStrings.PtzNeedOverride;
                    break;
                // Permission denied
                case SerenityCode.PtzActionUnauthorized:
                    ErrorMessage = PhoenixStrings.PtzUnauthorized;
                    break;
            }
        }

        protected override async Task LoadTabAsyncInternal(CancellationToken cancellationToken)
        {
            // Captured before loading so a refresh keeps the wall the user was on;
            // RestoreSelection then matches it in the freshly loaded list.
            var priorSelectedMonitorWall = SelectedMonitorWall;

            IsLoading = true;
            try
            {
                var monitorWalls = await _monitorWallManager.GetMonitorWalls();
                // Replaced as a whole on every load; ReceiveMonitorWallAddRemoveMessage later adds
                // and removes items in this ObservableCollection.
                AvailableMonitorWalls = new ObservableCollection<MonitorWallModel>(monitorWalls);

                if (priorSelectedMonitorWall == null)
                {
                    // First load only: the saved tab definition's wall id is matched against
                    // MultiSystemUniqueId, falling back to the first available wall when the id is
                    // missing or no longer present.
                    var selectedMonitorWallId = TabDefinition?.Tab?.SelectedMonitorWallId;

                    if (selectedMonitorWallId.HasValue())
                    {
                        priorSelectedMonitorWall = AvailableMonitorWalls.FirstOrDefault(mw =>
                            string.Equals(mw.MultiSystemUniqueId, selectedMonitorWallId));
                    }

                    if (priorSelectedMonitorWall == null)
                    {
                        priorSelectedMonitorWall = AvailableMonitorWalls.FirstOrDefault();
                    }
                }

                // If this changes SelectedMonitorWall, its setter already rebuilds layouts and
                // cell info and restores the cell selection.
                RestoreSelection(priorSelectedMonitorWall);

                // The first cell of the first position is then requested regardless, so after a
                // load the most recent selection request is for that cell whenever the first
                // position has a monitor with cells.
                SelectFirstCell();
            }
            finally
            {
                // Runs even when loading throws: the tab is marked loaded and not loading, which
                // enables RefreshCommand, and the workspace manager is told the tab is active.
                MonitorWallsLoaded = true;
                IsLoading = false;
                _workspaceManager.MonitorWallTabViewModelActivated(this);
            }
        }

        /// <summary>
        /// Matches the wall by reference first, then by Id, because a reload produces new model
        /// objects. No match, or a null argument, selects null.
        /// </summary>
        private void RestoreSelection(MonitorWallModel monitorWall)
        {
            var newSelectedMonitorWall = (MonitorWallModel) null;
            if (monitorWall != null)
            {
                if (AvailableMonitorWalls.Contains(monitorWall))
                {
                    newSelectedMonitorWall = monitorWall;
                }
                else if (monitorWall?.Id.HasValue() == true)
                {
                    newSelectedMonitorWall =
                        AvailableMonitorWalls.FirstOrDefault(m => string.Equals(m.Id, monitorWall.Id));
                }
            }

            SelectedMonitorWall = newSelectedMonitorWall;
        }

        /// <summary>
        /// Keeps the current cell selection when the new wall has the same monitor and the cell
        /// index is within that monitor's cells; otherwise falls back to the first cell. Example:
        /// cell index 5 on a monitor with 4 cells falls back.
        /// </summary>
        private void RestoreCellSelection(MonitorWallModel monitorWall)
        {
            if (monitorWall == null)
                return;

            var selectedCell = GetSelectedCell();

            if (selectedCell != null)
            {
                var pos = monitorWall.Positions.FirstOrDefault(m => m.MonitorId == selectedCell.MonitorId);

                // The lifted comparison with a null count (no monitor or no cells) is false, which
                // also falls back to the first cell.
                if (pos != null && selectedCell.Index < pos.Monitor?.Cells?.Count())
                {
                    RequestSelect(selectedCell.MonitorModel, selectedCell);
                    return;
                }
            }

            SelectFirstCell();
        }

        private void SelectFirstCell()
        {
            // Null-propagation makes this a no-op when there is no wall, no positions or no
            // monitor at the first position; a first monitor with no cells also selects nothing.
            var firstCell = SelectedMonitorWall?.Positions?.FirstOrDefault()?.Monitor?.Cells.FirstOrDefault();
            if (firstCell != null)
            {
                RequestSelect(firstCell.MonitorModel, firstCell);
            }
        }

        /// <summary>
        /// Server-side selections carry 0-based monitor and cell indices here, as the range checks
        /// show; entries outside the current positions or cells are skipped, so a selection for a
        /// layout that no longer fits is ignored.
        /// </summary>
        private void RestoreRemoteCellSelections()
        {
            var wall = SelectedMonitorWall;
            if (wall == null || wall.Positions == null)
                return;

            foreach (var s in wall.Selections)
            {
                if (s.MonitorIndex >= 0 && s.MonitorIndex < wall.Positions.Count)
                {
                    var monitor = wall.Positions.Get(s.MonitorIndex)?.Monitor;
                    if (monitor != null && s.CellIndex >= 0 && s.CellIndex < monitor.Cells.Count)
                    {
                        var cell = monitor.Cells.Get(s.CellIndex);
                        if (cell != null)
                        {
                            cell.AddRemoteControlSelection(s);
                        }
                    }
                }
            }
        }

        private Task ExecuteRefreshCommand()
        {
            // A fresh CancellationToken can never be cancelled, so a refresh cannot be cancelled
            // either.
            return LoadTabAsyncInternal(new CancellationToken());
        }

        private Task ExecuteErrorMessageOk()
        {
            ErrorMessage = string.Empty;
            return Task.CompletedTask;
        }

        protected override Task ReloadTabAsyncInternal()
        {
            // Reload has nothing to do on this tab; a full reload goes through RefreshCommand and
            // LoadTabAsyncInternal.
            return Task.CompletedTask;
        }

        public override void OpenItems(List<IDataSourceStartInfo> launchContents, bool isSelected = false)
        {
            // Items go through the base helper with a four-up layout, as plugins do below.
            OpenItemsInternal(launchContents, isSelected, _tabLayoutManager.FourUpLayout);
        }

        public override void OpenItemsInNewTab(ISerCellGridDefinition layout, List<IDataSourceStartInfo> items, bool isSelected = false)
        {
            // Opening into a new tab with a caller-chosen layout is not available on this tab type
            // and throws.
            throw new NotSupportedException();
        }

        public override void OpenMap(MapDrawingModel mapModel, bool isSelected = false, bool forceOneUpLayout = false)
        {
            // Maps use a one-up layout only when forced; otherwise a four-up layout.
            OpenMapInternal(mapModel, isSelected, forceOneUpLayout ? _tabLayoutManager.OneUpLayout : _tabLayoutManager.FourUpLayout);
        }

        public override void OpenPlugin(IPluginStartInfo plugin, bool isSelected = false)
        {
            OpenPluginInternal(plugin, isSelected, _tabLayoutManager.FourUpLayout);
        }

        public override async Task UnloadTabAsync()
        {
            CallUpDialog = null;
            // Each MonitorCellInfo is detached from both handlers and disposed before the
            // dictionary is cleared, so the cell infos no longer call back into this view model.
            // Setting CallUpDialog to null first detaches the dialog's PropertyChanged handler.
            for (int i = 0; i < _cellInfo.Count; ++i)
            {
                _cellInfo.Values.ElementAt(i).OnLocalCellSourceChanged -= CellInfo_OnLocalCellSourceChanged;
                _cellInfo.Values.ElementAt(i).OnIsLiveModeChanged -= CellInfo_OnIsLiveModeChanged;
                _cellInfo.Values.ElementAt(i).Dispose();
            }
            _cellInfo.Clear();
            await base.UnloadTabAsync();
        }

        public override void Cleanup()
        {
            // Save off selected cell in this tab to establish a new 'start cell' (the upper
            // left-most cell in the grid) for when this tab is revisited
            var selectedCell = GetSelectedCell();
            try
            {
                if (selectedCell != null)
                {
                    // The push runs on the thread pool and is waited for synchronously; it sends a
                    // selection update with no monitor or cell index and navigation input mode for
                    // the selected cell's system and wall. Any failure, including one wrapped by
                    // Wait, is logged and cleanup continues.
                    Task.Run(async () =>
                    {
                        await _monitorWallManager.PushMonitorCellSelectionUpdate(selectedCell.MonitorModel.SystemId,
                            SelectedMonitorWall.Id, null, null, MonitorCellInputMode.NavigationInputMode);
                    }).Wait();
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }

            // Prev/next requests depend on this gate, so they must not be issued after Cleanup.
            _prevNextGate?.Dispose();
            _prevNextGate = null;
            base.Cleanup();
        }

        /// <summary>
        /// Called when a user requests to save the tab
        /// </summary>
        public override void SavedDefinitionChanged()
        {
            // Not required in MonitorWall
        }

        public override void OnSaved()
        {
            // Not required in MonitorWall
        }

        public override CellLayout GetCellLayout()
        {
            return CellLayout.Custom;
        }

        public override void ChangeLayout(LayoutType layoutType, bool calledFromRemoteControl = false)
        {
            Trace.WriteLine("Attempting to set Current Layout to " + layoutType.ToString());
            var monitor = (MonitorModel)null;
            if (MonitorWallNavigator != null)
            {
                monitor = MonitorWallNavigator.GetSelectedMonitor();
            }

            // The layout change targets the navigator's selected monitor, or null when no
            // navigator is set; UpdateLayoutAsync is started without being awaited, so this
            // returns before the update completes.
            _monitorWallManager.UpdateLayoutAsync(monitor, layoutType);
        }

        public override void IncreaseLayout()
        {
            var monitor = GetSelectedCell()?.MonitorModel;
            if (monitor?.Layout != null)
            {
                // The monitor's layout string is converted to a LayoutType and back to the layout
                // manager's string form, and the next larger grid's ID is converted again to a
                // LayoutType for ChangeLayout; DecreaseLayout does the same with the next smaller
                // grid.
                var layoutGridDefinition = _tabLayoutManager.GetIncreasingLayout(monitor.Layout.ToLayoutType().ToLayoutTypeString());

                ChangeLayout(layoutGridDefinition.ID.ToLayoutType(), false);
            }
        }

        public override void DecreaseLayout()
        {
            var monitor = GetSelectedCell()?.MonitorModel;
            if (monitor?.Layout != null)
            {
                var layoutGridDefinition = _tabLayoutManager.GetDecreasingLayout(monitor.Layout.ToLayoutType().ToLayoutTypeString());
                ChangeLayout(layoutGridDefinition.ID.ToLayoutType(), false);
            }
        }

        public void ToggleNavigationInputMode()
        {
            var selectedCell = GetSelectedCell();
            // Only flips when the selected cell has a non-navigation preferred mode (PTZ on, or
            // playback not live); a live cell without PTZ always stays in navigation mode.
            if (selectedCell != null && GetPreferredInputModeForCell(selectedCell) != CellInputMode.NavigationInputMode)
            {
                IsInNavigationInputMode = !IsInNavigationInputMode;
                NotifySelectedCellInputModeChanged(selectedCell);
            }
        }

        public override bool DoesCurrentLayoutMatch(LayoutType layoutType)
        {
            // We need to directly check the CustomLayout type because AlertWithVideo layouts are considered custom layouts
            return layoutType == LayoutType.CustomLayout;
        }

        public void NavigateLeft()
        {
            // The navigator moves within the wall first; when it returns false, the move passes to
            // the navigation manager to leave the tab. HasSelectedCell being true also means the
            // navigator is set, so the call cannot hit a null navigator.
            if (HasSelectedCell &&
                !MonitorWallNavigator.NavigateLeft())
            {
                _navigationManager.NavigateLeft(false);
            }
        }

        public void NavigateRight()
        {
            if (HasSelectedCell &&
                !MonitorWallNavigator.NavigateRight())
            {
                _navigationManager.NavigateRight(false);
            }
        }

        public void NavigateUp()
        {
            if (HasSelectedCell && !MonitorWallNavigator.NavigateUp())
            {
                _navigationManager.NavigateUp(false);
            }
        }

        public void NavigateDown()
        {
            if (HasSelectedCell && !MonitorWallNavigator.NavigateDown())
            {
                _navigationManager.NavigateDown(false);
            }
        }

        public void NavigateStop()
        {
            // Intentionally do nothing.
        }

        public ICellInfo FindSelectedCell()
        {
            ICellInfo ci = null;
            var cell = GetSelectedCell();

            if (cell != null)
            {
                // Maps the cell's grid position and span to unsigned values; maximized state is
                // reported as false here whatever the monitor's maximized cell is.
                ci = new CellInfo
                {
                    Row = (uint)cell.CellLayout.Row,
                    Column = (uint)cell.CellLayout.Column,
                    Height = (uint)cell.CellLayout.RowSpan,
                    Width = (uint)cell.CellLayout.ColumnSpan,
                    IsMaximizedCellActivated = false
                };
            }

            return ci;
        }

        public CellInputMode GetCellInputMode()
        {
            return GetCellInputMode(GetSelectedCell());
        }

        public CellInputMode GetCellInputMode(MonitorCellModel selectedCell)
        {
            // Navigation mode wins whenever IsInNavigationInputMode is set or there is no cell;
            // only otherwise is the cell's preferred mode used.
            if (!IsInNavigationInputMode && selectedCell != null)
            {
                // Valid only when the selected cell is an eCam cell.
                return GetPreferredInputModeForCell(selectedCell);
            }

            return CellInputMode.NavigationInputMode;
        }

        /// <summary>
        /// Returns the input mode that is preferred for the given cell based on its state:
        /// PTZ mode if the cell's PTZ mode is active, playback mode if the cell is not in live mode,
        /// otherwise navigation mode.
        /// </summary>
        /// <param name="monitorCell">The cell to check.</param>
        /// <returns>Valid only when the selected cell is an eCam cell.</returns>
        private CellInputMode GetPreferredInputModeForCell(MonitorCellModel monitorCell)
        {
            var input = CellInputMode.NavigationInputMode;
            if (monitorCell.PtzMode == CameraPtzStatus.Inactive)
            {
                // A cell with no MonitorCellInfo counts as live, so it yields navigation mode
                // unless PTZ is on.
                MonitorCellInfo info = CellInfo(monitorCell);
                if (info != null && !info.Playback.IsInLiveMode)
                {
                    input = CellInputMode.PlaybackInputMode;
                }
            }
            else
            {
                input = CellInputMode.PtzInputMode;
            }

            return input;
        }

        /// <summary>
        /// Requests that the navigator select a cell based on the coordinates of the upper left
        /// corner and a direction to determine which monitor, if the taller than wide, that we
        /// should pick to select.
        /// </summary>
        /// <param name="column">The column of the cell to select.</param>
        /// <param name="row">The row of the cell to select.</param>
        /// <param name="navigationDirection">The direction that the navigation is occurring.</param>
        public void RequestSelectCell(uint column, uint row, NavigationDirection navigationDirection)
        {
            // Picks the monitor on the side the move enters from (see IsMonitorCloser), then the
            // cell on that monitor nearest the given column or row along the matching edge.
            var monitorModel = FindClosestMonitorPosition(navigationDirection);
            if (monitorModel != null)
            {
                var cell = FindClosestMonitorCell(monitorModel, column, row, navigationDirection);
                Log.Debug(
                    $"Selecting monitor with ID {monitorModel.MonitorId} and cell with index {cell.Index} using column {column} and row {row} for direction {navigationDirection}");
                RequestSelect(monitorModel.Monitor, cell);
            }
        }

        public void TogglePtzInputMode(bool forceDigital = false)
        {
            var selectedCell = GetSelectedCell();
            if (selectedCell != null)
            {
                // Entering PTZ requires the cell not to be in PTZ input already and to have a data
                // source. Optical PTZ is used only when not forced digital, the source reports Ptz
                // and the cell is known to be live; any other case, including missing cell info,
                // uses digital PTZ.
                if (GetCellInputMode(selectedCell) != CellInputMode.PtzInputMode && DoesCellHaveDataSource(selectedCell))
                {
                    IsInNavigationInputMode = false;
                    //if the cell source is not a live video or a forceDigital-flag is set
                    //to true, then set the cell input mode to be Digital
                    if (forceDigital || !selectedCell.DataSourceModel.Ptz || (CellInfo(selectedCell)?.Playback.IsInLiveMode != true))
                        selectedCell.PtzMode = CameraPtzStatus.Digital;
                    else
                        selectedCell.PtzMode = CameraPtzStatus.Active;

                    NotifySelectedCellInputModeChanged(selectedCell);
                    // Otherwise PTZ is being turned off or the cell has no source: input returns
                    // to navigation when the cell is live or has no info, stays in playback input
                    // when it is not live, and any active PTZ is reset and set to Inactive.
                    return;
                }

                //if there is no active playback transfer the cell input to the NC-mode
                if (CellInfo(selectedCell)?.Playback.IsInLiveMode ?? true)
                {
                    IsInNavigationInputMode = true;
                }
                else
                    IsInNavigationInputMode = false;

                DeactivatePtz(selectedCell);
            }
        }

        public bool IsInDigitalPtzMode()
        {
            var selectedCell = GetSelectedCell();
            return selectedCell != null && selectedCell.PtzMode == CameraPtzStatus.Digital;
        }
        public bool IsInPtzMode()
        {
            var selectedCell = GetSelectedCell();
            return selectedCell != null && selectedCell.PtzMode == CameraPtzStatus.Active;
        }

        /// <summary>
        /// True for either optical (Active) or digital PTZ on the selected cell.
        /// </summary>
        public bool IsInAPtzMode()
        {
            var selectedCell = GetSelectedCell();
            return selectedCell != null && (selectedCell.PtzMode == CameraPtzStatus.Active || selectedCell.PtzMode == CameraPtzStatus.Digital);
        }

        public IPtzController GetCurrentPtzController()
        {
            var selectedCell = GetSelectedCell();
            return GetCurrentPtzController(selectedCell);
        }

        private IPtzController GetCurrentPtzController(MonitorCellModel cell)
        {
            // Cells without a MonitorWallCellPtzManager get the shared null controller. Digital
            // mode picks the digital controller; Active and Inactive both pick the optical one.
            var ptzManager = cell?.MonitorWallCellPtzManager as MonitorWallCellPtzManager;
            if ( ptzManager == null )
            {
                return NullPtzController.Instance;
            }
            return (cell.PtzMode == CameraPtzStatus.Digital) ?
                ptzManager?.DigitalPtzController :
                ptzManager?.PtzController;
        }

        private void DeactivatePtz(MonitorCellModel cell)
        {
            if (cell.PtzMode != CameraPtzStatus.Inactive)
            {
                // Reset runs before PtzMode becomes Inactive because GetCurrentPtzController
                // chooses the controller by the current mode; after the change a digital session
                // would reset the optical controller instead.
                GetCurrentPtzController(cell).Reset();
                cell.PtzMode = CameraPtzStatus.Inactive;
                NotifySelectedCellInputModeChanged(cell);
            }
        }

        private MonitorCellInputMode GetSerCellInputMode(MonitorCellModel cell)
        {
            // Converts the UI input mode to the server's enum; PTZ input splits into DigitalPtz or
            // Ptz by the cell's PtzMode.
            var inputMode = GetCellInputMode(cell);

            var serCellInputMode = MonitorCellInputMode.NavigationInputMode;
            switch (inputMode)
            {
                case CellInputMode.NavigationInputMode:
                    serCellInputMode = MonitorCellInputMode.NavigationInputMode;
                    break;
                case CellInputMode.PlaybackInputMode:
                    serCellInputMode = MonitorCellInputMode.Playback;
                    break;
                case CellInputMode.PtzInputMode:
                    serCellInputMode = cell.PtzMode == CameraPtzStatus.Digital
                        ? MonitorCellInputMode.DigitalPtz
                        : MonitorCellInputMode.Ptz;
                    break;
            }

            return serCellInputMode;
        }

        private void NotifySelectedCellInputModeChanged(MonitorCellModel cell)
        {
            // The local message lets bindings refresh; the server push uses 1-based numbers, e.g.
            // cell index 0 on the third position sends monitor 3, cell 1. The returned task is not
            // awaited.
            _messenger.Send(new SelectedCellInputModeChangedMessage());
            if (cell != null)
            {
                var monitorIndex = GetMonitorIndexInWall(SelectedMonitorWall, cell.MonitorModel);
                var result = _monitorWallManager.PushMonitorCellSelectionUpdate(cell.MonitorModel.SystemId,
                    SelectedMonitorWall.Id, monitorIndex + 1, cell.Index + 1, GetSerCellInputMode(cell));
            }
        }

        private void ReceiveMonitorPositionsChangedMessage(MonitorPositionsChangedMessage msg)
        {
            // Positions are replaced on the dispatcher thread. Walls are matched by Id; a message
            // for a wall that is not in the list is ignored.
            _dispatcher.InvokeAsync(() =>
            {
                if (SelectedMonitorWall != null && SelectedMonitorWall.Id == msg.MonitorWallId)
                {
                    SelectedMonitorWall.Positions = msg.CurrentMonitorPositions;
                }
                else
                {
                    var wall = AvailableMonitorWalls.FirstOrDefault(x => x.Id == msg.MonitorWallId);
                    if (wall != null)
                    {
                        wall.Positions = msg.CurrentMonitorPositions;
                    }
                }
            });
        }

        private void ReceiveMonitorWallAddRemoveMessage(MonitorWallAddRemoveMessage msg)
        {
            if (msg.IsAdded)
            {
                // Added walls are fetched and appended on the dispatcher so the bound
                // ObservableCollection changes on the UI thread.
                _dispatcher.InvokeAsync(async () =>
                {
                    var wall = await _monitorWallManager.GetMonitorWall(msg.MonitorWallId);
                    AvailableMonitorWalls.Add(wall);
                });
            }
            else
            {
                // The lookup runs on the calling thread, the removal on the dispatcher. If the
                // removed wall was selected, the first remaining wall is selected (null when none
                // is left), and the SelectedMonitorWall setter rebuilds the tab for it.
                var removedMonWall = AvailableMonitorWalls.FirstOrDefault(x => x.Id == msg.MonitorWallId);
                if (removedMonWall != null)
                {
                    _dispatcher.InvokeAsync(() =>
                    {
                        var selMonWall = SelectedMonitorWall;
                        AvailableMonitorWalls.Remove(removedMonWall);
                        if (selMonWall == removedMonWall)
                        {
                            SelectedMonitorWall = AvailableMonitorWalls.FirstOrDefault();
                        }
                    });
                }
            }
        }

        private void ReceiveMonitorCellSelectedMessage(MonitorCellSelectionChangedMessage msg)
        {
            if( SelectedMonitorWall?.Positions == null ) 
                return;

            foreach (var position in SelectedMonitorWall.Positions)
            {
                if (position.Monitor != null)
                {
                    foreach (var cell in position.Monitor.Cells)
                    {
                        bool isLocalChange;
                        IReadOnlyCollection<MonitorCellSelectionModel> selections;
                        // Only changes made locally by this system move the navigator's selection;
                        // changes from other systems only update the remote-control markers below.
                        if (msg.GetMonitorCellSelections(position.MonitorId, cell.Index, out isLocalChange, out selections)
                            && isLocalChange && msg.IsChangeFromMySystem)
                        {
                            MonitorWallNavigator?.SelectCell(position.Monitor, cell);

                            var cur = _workspaceManager.GetActiveTabViewModel();
                            var isSelectedMonWallTabAndMon = cur == this && SelectedMonitorWall?.ContainsMonitor(position.MonitorId) == true;
                            var requestedAndChanged =
                                (position.MonitorId == _lastRequestedMonitorId
                                && cell.Index == _lastRequestedCellIndex);

                            // The navigation manager is told only when this is the active tab and
                            // the selected wall holds the monitor, or when the change matches this
                            // tab's own last RequestSelect.
                            if (isSelectedMonWallTabAndMon || requestedAndChanged)
                            {
                                this._navigationManager.SelectTabCell(new MonitorWallTabCell(this, position.Monitor, cell),
                                    focusCell: false);
                            }
                        }

                        // Runs for every cell, including those the message did not match, with
                        // whatever selections the lookup returned.
                        cell.SetRemoteControlSelections(selections);
                    }
                }
            }
        }

        private void ReceiveMonitorUpdatedMessage(MonitorUpdatedMessage message)
        {
            // Monitor ids are compared across all available walls, not just the selected one, so a
            // monitor on an unselected wall still gets its new layout.
            var causeOfRepopulate = AllMonitorWallMonitors
                .Where(mm => mm.Id == message.MonitorModified.MonitorId);

            // Nothing happens unless the layout changed. Each occurrence gets the new layout as a
            // LayoutType name and its cell layouts repopulated; cell info is then rebuilt for the
            // selected wall.
            if (causeOfRepopulate.Any() && message.MonitorModified.IsLayoutChanged)
            {
                // Read before repopulating, so the reselect below depends on whether a cell was
                // selected before the layout change.
                var hasSelectedCell = HasSelectedCell;

                foreach (var monitorToRepopulate in causeOfRepopulate)
                {
                    monitorToRepopulate.Layout = message.MonitorModified.NewLayout.ToLayoutType().ToString();
                    PopulateCellLayouts(monitorToRepopulate);
                }

                PopulateCellInfo();

                if (hasSelectedCell)
                {
                    // layout changed, need to re-select cell to establish new MonitorWallTabCell association in cell's DataContext; 
                    // app was crashing when moving around and selecting cells after the layout had been updated. The cells in the
                    // newly updated layout didn't have the MonitorWallTabCell DataContext established. 
                    // This re-selection was causing JumpToTime to fail when a user would execute on a monitor wall after changing
                    // the layout from the Configuration Screen auto as the PlaybackCommandService resolution of ICanDoPlayback was
                    // depending on said DataContext
                    RestoreCellSelection(_selectedMonitorWall);
                }
            }
        }

        /// <summary>
        /// Callback for when a cell has been selected.
        /// </summary>
        /// <param name="cellSelectedMessage">The message containing the selected cell.</param>
        private void ReceiveCellSelectedMessage(CellSelectedMessage cellSelectedMessage)
        {
            // Check to see if a remote tab type changed its cell and we need to set our cell selection.
            if (_lastRequestedMonitorSystemId != null && cellSelectedMessage.SelectedCell.TabViewModel != this)
            {
                // Another tab's cell became selected while this tab had a selection request
                // recorded: a selection update with no monitor or cell index is pushed for that
                // system, the navigator deselects, and the system id is forgotten so this happens
                // once.
                _monitorWallManager.PushMonitorCellSelectionUpdate(_lastRequestedMonitorSystemId,
                    SelectedMonitorWall.Id, null, null, MonitorCellInputMode.NavigationInputMode);
                MonitorWallNavigator?.SelectCell(null, null);
                _lastRequestedMonitorSystemId = null;
            }

            // Always cleared, so ReceiveMonitorCellSelectedMessage treats a change as requested
            // only until the next CellSelectedMessage.
            _lastRequestedMonitorId = null;
        }

        /// <summary>
        /// 0-based position index of the monitor in the wall, matched by monitor id; -1 when
        /// absent. Callers add 1 before sending to the server.
        /// </summary>
        private int GetMonitorIndexInWall(MonitorWallModel wall, MonitorModel monitor)
        {
            int index = 0;
            foreach (var position in wall.Positions)
            {
                if (string.Equals(position.MonitorId, monitor.Id))
                {
                    return index;
                }

                index += 1;
            }

            return -1;
        }

        /// <summary>
        /// Requests that the navigator select the passed in monitor and cell.
        /// </summary>
        /// <param name="monitor">The monitor to select.</param>
        /// <param name="cell">The cell within the monitor to select.</param>
        public void RequestSelect(MonitorModel monitor, MonitorCellModel cell)
        {
            // The request is recorded before validation, so even a request rejected below updates
            // the last requested monitor and cell used by the message handlers.
            _lastRequestedMonitorSystemId = monitor.SystemId;

            // Selecting always returns input to navigation mode, so GetSerCellInputMode below
            // yields NavigationInputMode.
            IsInNavigationInputMode = true;

            _lastRequestedMonitorId = monitor.Id;
            _lastRequestedCellIndex = cell.Index;

            if (monitor?.Number == null || SelectedMonitorWall == null)
            {
                Log.Warn(
                    "Failed to select cell because the monitor number is not set or there is no selected monitor wall.");
                return;
            }

            try
            {
                var monitorIndex = GetMonitorIndexInWall(SelectedMonitorWall, monitor);
                // Exactly one monitor of the selected wall ends up with IsSelected;
                // GetSelectedMonitorModel relies on this when it picks the first selected monitor.
                if (!monitor.IsSelected)
                {
                    // Clear before setting or here could be 2 monitors selected at once.
                    foreach (var mon in SelectedMonitorWallMonitors)
                    {
                        if (mon.IsSelected)
                        {
                            mon.IsSelected = false;
                        }
                    }

                    monitor.IsSelected = true;
                }

                // The push uses 1-based numbers, e.g. position index 1 and cell index 2 send 2 and
                // 3. The task is not awaited, and the call-up dialog is closed right away.
                var result = _monitorWallManager.PushMonitorCellSelectionUpdate(monitor.SystemId,
                    SelectedMonitorWall.Id, monitorIndex + 1, cell.Index + 1, GetSerCellInputMode(cell));
                CloseCallUpDialog();
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }

        public void RequestMaximize(MonitorModel monitor, MonitorCellModel cell)
        {
            if (monitor?.Number == null || SelectedMonitorWall == null)
            {
                Log.Warn(
                    "Failed to maximize cell because the monitor number is not set or there is no selected monitor wall.");
                return;
            }

            // The maximize index is taken before RequestSelect: with nothing maximized the chosen
            // cell's index is passed to ToggleFullscreen; with a cell already maximized null is
            // passed.
            int? curMaxCellIdx = null;
            if (monitor.MaximizedCell == null)
            {
                curMaxCellIdx = cell?.Index;
            }

            RequestSelect(monitor, cell);

            // Toggling happens when something is already maximized or the target cell has a
            // source; e.g. an empty cell on a monitor with nothing maximized is only selected.
            if (monitor.MaximizedCell != null || !string.IsNullOrEmpty(cell?.DataSourceId))
            {
                ToggleFullscreen(curMaxCellIdx);
            }
        }

        /// <summary>
        /// The navigator for the monitor wall designer control. Can be used to select cells
        /// within the control or get selected cells.
        /// </summary>
        public IMonitorWallCellNavigator MonitorWallNavigator { get => _monitorWallNavigator; set => _monitorWallNavigator = value; }

        /// <summary>
        /// The wall view's monitor viewers are kept by the monitor wall manager, which updates them.
        /// </summary>
        public void Register(MonitorViewer monitorViewer)
        {
            (_monitorWallManager as IMonitorViewerRegistry)?.Register(monitorViewer);
        }

        public void Unregister(MonitorViewer monitorViewer, string monitorID)
        {
            (_monitorWallManager as IMonitorViewerRegistry)?.Unregister(monitorViewer, monitorID);
        }

        /// <summary>
        /// Checks to see if the currently selected cell is in fullscreen mode.
        /// </summary>
        /// <returns></returns>
        public bool IsFullscreen()
        {
            MonitorWallNavigator.GetSelectedCell(out MonitorModel monitor, out MonitorCellModel cell);
            return monitor != null && monitor.SelectedCell == monitor.MaximizedCell;
        }

        public void ToggleFullscreen(int? index = null)
        {
            MonitorWallNavigator.GetSelectedCell(out MonitorModel monitor, out MonitorCellModel cell);

            // Needs the navigator's selected monitor to have a number and its selected cell to
            // have a data source; after RequestMaximize's RequestSelect these refer to the
            // requested cell.
            if ((monitor?.Number == null || !DoesCellHaveDataSource(cell)))
            {
                Log.Warn(
                    "Failed to toggle fullscreen because no monitor/cell was selected or the cell does not contain a data source.");
                return;
            }

            try
            {
                // Only exceptions thrown while starting the toggle are caught here; the task
                // itself is not awaited.
                _monitorWallManager.ToggleFullscreenAsync(monitor, index);
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }

        private void ReceiveMonitorMaximizedCellChangedMessage(MonitorMaximizedCellChangedMessage msg)
        {
            // The monitor is looked up in the selected wall only; for another wall's monitor, or
            // an index not in its cells, null arguments are passed to the navigator.
            var monitor = SelectedMonitorWall?.FindPosition(msg.MonitorId)
                ?.Monitor;
            var cell = monitor?.Cells.FirstOrDefault(c => c.Index == msg.CellIdx);
            MonitorWallNavigator?.SetMaximizedCell(monitor, cell);
        }

        /// <summary>
        /// Determines if the data being dragged over the drop target is valid and sets the drag
        /// effects flags if appropriate.
        /// </summary>
        /// <param name="dropInfo">
        /// Provides information about the data being dragged and defines how the drop should be
        /// handled.
        /// </param>
        public void DragOver(IDropInfo dropInfo)
        {
            DragDropEffects effects = DragDropEffects.None;

            // The cast gives null for drops not raised by a monitor viewer, which AcceptsDrop
            // rejects.
            if (AcceptsDrop(dropInfo as MonitorViewerDropInfo)) 
                effects = DragDropEffects.Copy;

            dropInfo.Effects = effects;
        }

        private bool AcceptsDrop(MonitorViewerDropInfo dropInfo)
        {
            // Requires a selected wall and a drop target whose monitor the user may send to;
            // because a null monitor makes IsUserAllowedToSendTo count as false, a cell target is
            // accepted only together with its monitor.
            if (dropInfo != null && SelectedMonitorWall != null &&
                (dropInfo.Monitor != null || dropInfo.MonitorCell != null) && (dropInfo.Monitor?.IsUserAllowedToSendTo ?? false))
            {
                // Monitors whose layout parses as CustomLayout accept nothing; a layout string
                // that does not parse does not block the drop.
                if (Enum.TryParse(dropInfo.Monitor.Layout, out LayoutType monLayout) && monLayout == LayoutType.CustomLayout)
                {
                    return false;
                }

                var dataObject = dropInfo.Data as IDataObject;
                if (dataObject != null)
                {
                    // Data sources are accepted on a monitor or a cell, a predefined normal tab
                    // definition only on a monitor. The chosen payload is flagged on the drop info
                    // so Drop acts on the same decision.
                    var dataSources = GetDraggedDataSources(dataObject);
                    if (dataSources?.Any() ?? false)
                    {
                        dropInfo.PayloadIsDataSources = true;
                        return true;
                    }
                    if (dropInfo.Monitor != null && GetDraggedTabDefinition(dataObject) != null)
                    {
                       dropInfo.PayloadIsTabDefinition = true;
                       return true;
                    }
                }
            }

            return false;
        }

        private IEnumerable<IDataSourceStartInfo> GetDraggedDataSources(IDataObject dataObject)
        {
            // See if the drop payload is from the phoenix app and is a launch content.
            if (dataObject.IsValidLaunchContent())
            {
                // Lazy iterator: yields nothing unless the data is valid launch content, so
                // callers get an empty sequence rather than null; Drop materializes it once with
                // ToList.
                var drop = dataObject.GetDropPayload();
                foreach (var dataSource in drop.DataSources)
                {
                    yield return dataSource;
                }
            }
        }

        private TabDefinitionModel GetDraggedTabDefinition(IDataObject dataObject)
        {
            // Accepts only PredefinedTabDefinitionModel instances with TabType Normal; any other
            // tab definition returns null and the drop is refused.
            if (dataObject.GetDataPresent(typeof(TabDefinitionModel)))
            {
                if (dataObject.GetData(typeof(TabDefinitionModel)) is TabDefinitionModel tabDef &&
                    tabDef is PredefinedTabDefinitionModel &&
                    tabDef.TabType == TabType.Normal)
                {
                    // Drop of normal predefined tab definitions
                    return tabDef;
                }
            }

            return null;
        }

        /// <summary>
        /// Handles a drop action on the drop target.
        /// </summary>
        /// <param name="dropInfo">
        /// Provides information about the data being dragged and defines how the drop should be
        /// handled.
        /// </param>
        public void Drop(IDropInfo dropInfo)
        {
            // Acts on the flags AcceptsDrop set during DragOver on the same drop info; a drop
            // without those flags does nothing.
            var mvDropInfo = dropInfo as MonitorViewerDropInfo;
            var dataObject = dropInfo?.Data as IDataObject;
            if (mvDropInfo != null && SelectedMonitorWall != null && dataObject != null)
            {
                if (mvDropInfo.PayloadIsDataSources)
                {
                    var dataSources = GetDraggedDataSources(dataObject)?.ToList();
                    if (dataSources != null)
                    {
                        if (mvDropInfo.MonitorCell != null)
                        {
                            // Request selection to bring the tab to the top
                            _dispatcher.InvokeAsync(async () =>
                            {
                                // This occurs when dropping on a specific cell
                                if (mvDropInfo.Monitor != null)
                                {
                                    // The target cell is selected before sending, then the data
                                    // sources fill it and the following cells; finally keyboard
                                    // focus moves to the designer item containing the drop target.
                                    RequestSelect(mvDropInfo.Monitor, mvDropInfo.MonitorCell);
                                    await SendDataSourcesToCell(dataSources, mvDropInfo.MonitorCell,
                                        mvDropInfo.Monitor);

                                    var cell = mvDropInfo.DropTargetControl
                                        .FindVisualParent<MonitorWallDesignerItem>();
                                    if (cell != null && !cell.IsKeyboardFocused)
                                    {
                                        Keyboard.Focus(cell);
                                    }
                                }
                            });
                        }
                        else if (mvDropInfo.Monitor != null)
                        {
                            // This occurs when dropping on a monitor. The data sources can populate multiple cells
                            SendDataSourcesToMonitor(dataSources, mvDropInfo.Monitor).RunAsync();
                        }
                    }
                }
                else if(mvDropInfo.PayloadIsTabDefinition && mvDropInfo.Monitor != null)
                {
                    // Drop of predefined tab, TabDefinitionModel.LayoutID is CellLayout IntType; convert to LayoutType
                    var tabDef = GetDraggedTabDefinition(dataObject);
                    if (tabDef != null)
                    {
                        // The integer layout id becomes a CellLayout, then a LayoutType, and is
                        // applied to the target monitor without waiting for completion.
                        var cellLayout = tabDef.LayoutID.ToCellLayout();

                        _monitorWallManager.UpdateLayoutAsync(mvDropInfo.Monitor, cellLayout.ToLayoutType()).RunAsync();
                    }
                }
            }
        }

        private async Task<bool> SendDataSourcesToMonitor(IList<IDataSourceStartInfo> dataSourceStartInfoList,
            MonitorModel monitor)
        {
            bool rv = true;
            try
            {
                // A whole-monitor drop starts at the first cell; from there SendDataSourcesToCell
                // wraps through the remaining cells.
                var cell = monitor.Cells.FirstOrDefault();
                if (cell == null)
                {
                    Log.Warn(
                        $"Failed to send {dataSourceStartInfoList?.Count ?? 0} data source(s) to {monitor} because we could not obtain the first cell.");
                    return false;
                }

                rv = await SendDataSourcesToCell(dataSourceStartInfoList, cell, monitor);
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
                rv = false;
            }

            return rv;
        }

        private async Task<bool> SendDataSourcesToCell(IList<IDataSourceStartInfo> dataSourceStartInfoList,
            MonitorCellModel startCell, MonitorModel monitor)
        {
            var rv = true;

            // A monitor without a number cannot be addressed, so nothing is sent.
            if (monitor.Number == null)
            {
                Log.Warn(
                    $"Failed to send {dataSourceStartInfoList?.Count ?? 0} data source(s) to {monitor} because the monitor number is not set.");
                return false;
            }

            try
            {
                var currentCell = startCell;

                int monitorNumber = monitor.Number.Value;
                var isLocal = _localMonitorService.IsLocalMonitor(monitorNumber);

                var numToSend = dataSourceStartInfoList.Count;

                foreach (var dataSource in dataSourceStartInfoList)
                {
                    var time = dataSource.PlayParameter?.Anchor.ToDateTimeUtc();
                    if (!time.HasValue || time.Value.Equals(Epoch))
                    {
                        time = null; //when switching tabs we don't want to start playback at time = 12:00 AM on Jan 1, 1970
                    }

                    // Every source is sent even if an earlier one failed; a single failure makes
                    // the overall result false. The wall id is sent empty.
                    var sendResult = await LoadDataSource(monitor.SystemId, string.Empty, monitor.Id,
                        monitorNumber, currentCell.Index, dataSource.ID, time);
                    if (!sendResult)
                    {
                        rv = false;
                    }

                    // Sources fill consecutive cells, wrapping past the last cell, and stop once
                    // the wrap reaches the start cell. Example: 4 cells, start index 2, 6 sources:
                    // cells 2, 3, 0 and 1 are filled, then index 2 comes up again, the walk
                    // returns null and the last two sources are not sent.
                    numToSend--;
                    if (numToSend > 0)
                    {
                        currentCell = GetNextSendToCell(currentCell, monitor, startCell);
                        if (currentCell == null)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
                rv = false;
            }

            return rv;
        }

        private async Task DisconnectSelectedCell()
        {
            var cell = GetSelectedCell();
            if (cell?.MonitorModel != null)
            {
                // Sends an empty data source id to the monitor's SelectedCell index, which clears
                // that cell.
                await LoadDataSource(cell.MonitorModel.SystemId, string.Empty, cell.MonitorModel.Id,
                    cell.MonitorModel.Number.Value, cell.MonitorModel.SelectedCell.Value, string.Empty);
            }
        }

        private async Task<bool> LoadDataSource(string systemId, string monitorWallId, string monitorId,
            int monitorNumber, int cellIndex,
            string dataSourceId, DateTime? time = null)
        {
            var rv = false;

            // Local monitors are changed through the local monitor service with a 1-based index
            // and report success once the call returns; remote monitors go through the wall
            // manager with the 0-based index and its own result. Example: cellIndex 2 becomes
            // Index 3 locally and stays 2 remotely.
            var isLocal = _localMonitorService.IsLocalMonitor(monitorNumber);
            if (isLocal)
            {
                var cellMod = new MonitorCellModifiedModel
                {
                    Index = (cellIndex + 1), // Send a 1-base cell index to the monitor service.
                    OriginalDataSourceId = "",
                    NewDataSourceId = dataSourceId,
                    NewTime = time
                };

                await _localMonitorService.HandleModifyCellAsync(monitorNumber, cellMod, true);
                rv = true;
            }
            else
            {
                rv = await _monitorWallManager.PushDataSource(systemId, monitorWallId, monitorId, cellIndex, dataSourceId, time);
            }

            return rv;
        }

        private MonitorCellModel GetNextSendToCell(MonitorCellModel currentCell, MonitorModel monitor,
            MonitorCellModel startCell)
        {
            // Returns the next cell for a multi-source send, or null when there are no cells, the
            // current index is -1, or the next index wraps back to the start cell.
            if (monitor.Cells.Count == 0)
            {
                Log.Debug("The monitor does not contain any cells.");
                return null;
            }

            var curIndex = currentCell.Index;
            if (curIndex == -1)
            {
                Log.Debug("Error locating the next cell index.");
                return null;
            }
            var nextIndex = curIndex + 1;
            // Wraps to 0 past the last cell: with 4 cells, index 3 is followed by 0.
            if (nextIndex > monitor.Cells.Count - 1)
            {
                nextIndex = 0;
            }

            if (nextIndex == startCell.Index)
            {
                Log.Debug(
                    "We are back to the start cell which means all available cells have been exhausted.");
                return null;
            }

            var nextCell = monitor.Cells[nextIndex];
            return nextCell;
        }

        private MonitorPositionModel FindClosestMonitorPosition(NavigationDirection navigationDirection)
        {
            MonitorPositionModel monitor = null;
            if (SelectedMonitorWall != null)
            {
                // Keeps the position IsMonitorCloser prefers for the direction; the first position
                // always wins against the initial null.
                foreach (var position in SelectedMonitorWall.Positions)
                {
                    if (IsMonitorCloser(monitor, position, navigationDirection))
                    {
                        monitor = position;
                    }
                }
            }

            return monitor;
        }

        private MonitorCellModel FindClosestMonitorCell(MonitorPositionModel monitor, uint column, uint row,
            NavigationDirection navigationDirection)
        {
            // Normalize on a grid of 120. This where row and column were measured from during
            // grid calculations for this to work.
            var normalizedColumn = column/120.0;
            // Example: row 60 normalizes to 0.5, so for a Left move the probe point is halfway
            // down the monitor's right edge.
            var normalizedRow = row/120.0;
            var point = new Point(1, 1);

            // Each case probes the side the move enters through: moving left probes the right
            // edge, moving right the left edge, moving down the top edge, and up (or any other
            // value) the bottom edge.
            switch (navigationDirection)
            {
                case NavigationDirection.Left:
                    // Check the right side.
                    point.X = monitor.Left + monitor.Width;
                    point.Y = monitor.Top + (monitor.Height*normalizedRow);
                    return monitor.FindClosestMonitorCell(point, checkRight: true);
                case NavigationDirection.Right:
                    // Check the left side.
                    point.Y = monitor.Top + (monitor.Height*normalizedRow);
                    return monitor.FindClosestMonitorCell(point, checkLeft: true);
                case NavigationDirection.Down:
                    // Check the top side.
                    point.X = monitor.Left + (monitor.Width*normalizedColumn);
                    return monitor.FindClosestMonitorCell(point, checkTop: true);
                case NavigationDirection.Up:
                default:
                    // Check the bottom side.
                    point.X = monitor.Left + (monitor.Width*normalizedColumn);
                    point.Y = monitor.Top + monitor.Height;
                    return monitor.FindClosestMonitorCell(point, checkBottom: true);
            }
        }

        private bool IsMonitorCloser(MonitorPositionModel currentClosestMonitor,
            MonitorPositionModel monitorToCheck, NavigationDirection navigationDirection)
        {
            if (currentClosestMonitor == null)
            {
                return true;
            }

            // Each direction prefers the monitor whose entry edge lies furthest toward where the
            // move comes from, breaking ties by the smaller Top or Left. Example for Left: a
            // monitor with Left 50 and Width 100 (right edge 150) beats one with Left 0 and Width
            // 100 (right edge 100).
            switch (navigationDirection)
            {
                case NavigationDirection.Left:
                    // First check the right side of the monitors against each other. If same, then
                    // compare top sides.
                    var idealRight = currentClosestMonitor.Left + currentClosestMonitor.Width;
                    var idealTop = currentClosestMonitor.Top;
                    var currentCheckRight = monitorToCheck.Left + monitorToCheck.Width;
                    var currentCheckTop = monitorToCheck.Top;

                    return currentCheckRight > idealRight ||
                           (currentCheckRight == idealRight && currentCheckTop < idealTop);
                case NavigationDirection.Right:
                    // First check the left side of the monitors against each other. If same, then
                    // compare top sides.
                    var idealLeft = currentClosestMonitor.Left;
                    var idealTop2 = currentClosestMonitor.Top;
                    var currentCheckLeft = monitorToCheck.Left;
                    var currentCheckTop2 = monitorToCheck.Top;

                    return currentCheckLeft < idealLeft ||
                           (currentCheckLeft == idealLeft && currentCheckTop2 < idealTop2);
                case NavigationDirection.Down:
                    // First check the top side of the monitors against each other. If same, then
                    // compare left sides.
                    var idealTop3 = currentClosestMonitor.Top;
                    var idealLeft2 = currentClosestMonitor.Left;
                    var currentCheckTop3 = monitorToCheck.Top;
                    var currentCheckLeft2 = monitorToCheck.Left;

                    return currentCheckTop3 < idealTop3 ||
                           (currentCheckTop3 == idealTop3 && currentCheckLeft2 < idealLeft2);
                case NavigationDirection.Up:
                    // First check the bottom side of the monitors against each other. If same,
                    // then compare left sides.
                    var idealBottom = currentClosestMonitor.Top + currentClosestMonitor.Height;
                    var idealLeft3 = currentClosestMonitor.Left;
                    var currentCheckBottom = monitorToCheck.Top + monitorToCheck.Height;
                    var currentCheckLeft3 = monitorToCheck.Left;

                    return currentCheckBottom > idealBottom ||
                           (currentCheckBottom == idealBottom && currentCheckLeft3 < idealLeft3);
                default:
                    return false;
            }
        }

        private bool DoesCellHaveDataSource(MonitorCellModel selectedCell)
        {
            // A cell counts as holding a source whenever DataSourceId is not null.
            return selectedCell != null && selectedCell.DataSourceId != null;
        }

        private MonitorCellModel GetSelectedCell()
        {
            MonitorCellModel cell = null;
            // Null when the navigator is not yet set or nothing is selected.
            MonitorWallNavigator?.GetSelectedCell(out _, out cell);
            return cell;
        }

        public void LoadPreviousDataSource()
        {
            var previous = true;
            // Prev and next both run in the background; overlapping requests queue on the
            // prev/next gate.
            LoadPreviousNextDataSource(previous).RunAsync();
        }

        public void LoadNextDataSource()
        {
            var previous = false;
            LoadPreviousNextDataSource(previous).RunAsync();
        }

        private MonitorModel GetSelectedMonitorModel()
        {
            //Which monitor is being tweaked
            return SelectedMonitorWallMonitors.FirstOrDefault(x => x.IsSelected);
        }

        private async Task LoadPreviousNextDataSource(bool previous)
        {
            try
            {
                // Waits at most one second for the gate; on timeout or any other exception from
                // the wait the request is dropped with a warning, and this path does not reopen
                // the gate.
                await _prevNextGate.WaitForGateToOpen(TimeSpan.FromSeconds(1));
            }
            catch (Exception)
            {
                Log.Warn("Timed out while waiting to load prev/next DataSource");
                return;
            }

            try
            {
                var monitor = GetSelectedMonitorModel();
                // Needs the IsSelected monitor with a number and a selected cell; the wall manager
                // returns the neighbouring data source id for that cell, and an empty answer loads
                // nothing.
                if (monitor != null && monitor.Number.HasValue && monitor.SelectedCell.HasValue)
                {
                    var dsId = await _monitorWallManager.GetPreviousNextDataSourceId(_selectedMonitorWall.SystemId, _selectedMonitorWall.Id, monitor.Id, monitor.SelectedCell.Value, previous);
                    if (!String.IsNullOrEmpty(dsId))
                    {
                        await LoadDataSource(monitor.SystemId, string.Empty, monitor.Id, monitor.Number.Value, monitor.SelectedCell.Value, dsId);
                    }
                }
                else
                {
                    Log.Warn("Failed to LoadDataSource because the monitor information is incomplete.");
                }
            }
            finally
            {
                // Reopened after every attempt that got through the wait, including failed ones,
                // so one failure does not block later requests.
                _prevNextGate.OpenGate();
            }
        }

        public void LoadLastViewedCamera()
        {
            MonitorCellModel cell = GetSelectedCell();
            MonitorModel monitor = GetSelectedMonitorModel();
            // The cell comes from the navigator but the monitor from the IsSelected flag;
            // RequestSelect sets both for the same selection.
            if (monitor != null && monitor.Number.HasValue && monitor.SelectedCell.HasValue &&
                !String.IsNullOrEmpty(cell.PreviousDataSourceId))
            {
                // Starts the load without waiting for it to finish.
                LoadDataSource(monitor.SystemId, string.Empty, monitor.Id, monitor.Number.Value,
                    monitor.SelectedCell.Value, cell.PreviousDataSourceId).RunAsync();
            }
            else
            {
                Log.Warn("Failed to LoadDataSource because the monitor information is incomplete or previous data source is not defined.");
            }
        }

        public void UnloadDataSource()
        {
            var monitor = GetSelectedMonitorModel();
            if (monitor != null && monitor.Number.HasValue && monitor.SelectedCell.HasValue)
            {
                // A null data source id clears the monitor's selected cell.
                LoadDataSource(monitor.SystemId, string.Empty, monitor.Id, monitor.Number.Value, monitor.SelectedCell.Value, null).RunAsync();
            }
        }

        public void UnloadAllDataSources()
        {
            var monitor = GetSelectedMonitorModel();
            if (monitor != null && monitor.Number.HasValue && monitor.SelectedCell.HasValue)
            {
                // Clears every cell of the selected monitor, one fire-and-forget request each; it
                // still requires the monitor to have a selected cell.
                foreach (var cell in monitor.Cells)
                {
                    LoadDataSource(monitor.SystemId, string.Empty, monitor.Id, monitor.Number.Value, cell.Index, null).RunAsync();
                }
            }
        }

        private MonitorCellInfo SelectedCellInfo()
        {
            var selectedCell = GetSelectedCell();
            return CellInfo(selectedCell);
        }

        private MonitorCellInfo CellInfo(MonitorCellModel cell)
        {
            if (cell == null)
                return null;

            var key = GetCellInfoKey(cell);
            // Null for a null cell or for a cell PopulateCellInfo has not yet visited.
            _cellInfo.TryGetValue(key, out MonitorCellInfo rv);
            return rv;
        }

        public bool IsInPlaybackMode()
        {
            var playbackManager = GetCellPlaybackManager();
            // No playback manager (no selected cell, no cell info or no source) counts as not in
            // playback.
            return playbackManager != null ? !playbackManager.IsInLiveMode : false;
        }

        private Phoenix.UI.Cell.CellViewModelBase LocalVideoCell(MonitorCellModel cellModel)
        {
            CellViewModelBase rv = null;
            // Only monitors shown on this machine have a local video cell: the cell with the same
            // index in the tab that displays the monitor. Remote monitors, or a tab that is not a
            // TabViewModel, give null.
            if (cellModel?.MonitorModel?.Number != null && _localMonitorService.IsLocalMonitor(cellModel.MonitorModel.Number))
            {
                var tab = _localMonitorService.GetTabViewModelForMonitorNumber(cellModel.MonitorModel.Number) as TabViewModel;
                if (tab != null)
                {
                    rv = tab.GetCellByIndex(cellModel.Index);
                }
            }
            return rv;
        }
        private MonitorCellPlaybackManager GetCellPlaybackManager()
        {
            MonitorCellPlaybackManager pbManager = null;
            var cellInfo = SelectedCellInfo();
            // The manager is returned only when its own cell has a data source, so every playback
            // command below is a no-op on an empty cell.
            if (DoesCellHaveDataSource(cellInfo?.Playback?.Cell))
            {
                pbManager = cellInfo?.Playback;
            }
            return pbManager;
        }

        public IPlaybackManager GetCurrentPlaybackManager()
        {
            return GetCellPlaybackManager();
        }

        public async Task TogglePlaybackAsync()
        {
            MonitorCellPlaybackManager playbackManager = GetCellPlaybackManager();
            if (playbackManager != null)
            {
                // Three cases: a live cell is paused into playback; a cell in playback with
                // playback input returns to live and navigation; a cell in playback while input is
                // in navigation mode only switches input to playback without changing the stream.
                if (playbackManager.IsInLiveMode)
                {
                    await EnterPlaybackAsync();
                }
                else if (!IsInNavigationInputMode)
                {
                    await playbackManager.EnterLiveMode();
                    IsInNavigationInputMode = true;
                    NotifySelectedCellInputModeChanged(playbackManager.Cell);
                }
                else
                {
                    IsInNavigationInputMode = false;
                    NotifySelectedCellInputModeChanged(playbackManager.Cell);
                }
            }
        }
        public async Task EnterPlaybackAsync()
        {
            MonitorCellPlaybackManager playbackManager = GetCellPlaybackManager();
            if (playbackManager != null)
            {
                // Pauses first, then leaves navigation mode only if needed, so the input mode
                // change is pushed at most once.
                await playbackManager.EnterPausedMode();
                if (IsInNavigationInputMode)
                {
                    IsInNavigationInputMode = false;
                    NotifySelectedCellInputModeChanged(playbackManager.Cell);
                }
            }
        }

        public JumpToJoystickHandler GetCurrentJumpToJoystickHandler()
        {
            return null;
        }

        public void OnCollaborationAction()
        {
        }

        private bool OnPerformingUserPlaybackAction(UserPlaybackAction action)
        {
            // Both overloads return true, so each playback action checked in this class (cell
            // assignment and call-up opening) is always allowed.
            return true;
        }

        /// <summary>
        /// Called before performing the given user action.
        /// </summary>
        /// <param name="cell">The cell the action applies to.</param>
        /// <param name="action">The action that's about to be performed</param>
        /// <returns>Whether the requested action can be performed</returns>
        public bool OnPerformingUserPlaybackAction(ITabCell cell, UserPlaybackAction action)
        {
            // Returns true for every cell and action, so the seek check in
            // ExecuteJumpToTimeCommand always passes.
            return true;
        }

        public void AddBookmark()
        {
        }

        public void Snapshot()
        {
        }

        /// <summary>
        /// Read on each access from the login configuration; it also decides whether system names
        /// take part in call-up filtering.
        /// </summary>
        public bool ShowSystemNames => _loginManager.ConfigurationModel.UseMultipleSites;

        public ObservableCollection<ISerDataSource> CallUpCameras => _callUpCameras;

        /// <summary>
        /// The camera currently selected in the call-up camera list.
        /// </summary>
        public ISerDataSource SelectedCallUpCamera
        {
            get => _selectedCallUpCamera;
            set => Set(ref _selectedCallUpCamera, value);
        }

        /// <summary>
        /// Warning: This is the exact string the user typed in, NOT for regex replacement.
        /// </summary>
        public string CallUpCameraFilterText
        {
            get => _callUpCameraFilterText;
            set => Set(ref _callUpCameraFilterText, value);
        }

        public Func<object, bool> CallUpCameraFilter => CallUpCameraFilterPredicate;
        public RelayCommand<ItemSelectedEventArgs> CallUpCameraSelectedCommand { get; private set; }
        public RelayCommand<string> CallUpMenuEnterPressedCommand { get; private set; }
        public RelayCommand<string> InvalidateDuplicateNumberCommand { get; private set; }
        public RelayCommand<string> JumpToTimeCommand { get; private set; }
        public RelayCommand<string> GoToPresetCommand { get; private set; }
        public RelayCommand<string> AssignDataSourceCommand { get; private set; }

        // Property is used to disable UI
        public bool HasRecordings 
        {
            get
            {
                MonitorCellModel cell = GetSelectedCell();
                // A selected cell without a DataSourceModel has no recordings.
                if (cell?.DataSourceModel != null && cell.DataSourceModel.Recording)
                    return true;
                else
                    return false;
            }
        }

        public bool IsPresetAvailable
        {
            get
            {
                var cell = GetSelectedCell();
                // Presets exist only for the IxmeriaDataSourceModel sources whose device types aren't
                // excluded here.
                if (cell?.DataSourceModel != null && cell.DataSourceModel is IxmeriaDataSourceModel ixmeria)
                {
                    if (ixmeria.DeviceType != StreamingDeviceType.DranetiaPlayer && ixmeria.DeviceType != StreamingDeviceType.Avigilon) return true;
                }

                return false;
            }
        }

        /// <summary>
        /// The dialog being set is not enough; its overlay must be visible, and most call-up
        /// commands return early otherwise.
        /// </summary>
        private bool IsCellCallUpDialogVisible => CallUpDialog != null && CallUpDialog.IsCellCallUpOverlayVisible;

        /// <summary>
        /// Raised by CellCallUpDialog_PropertyChanged when the dialog's MonitorNumber changes.
        /// </summary>
        private bool IsCellCallUpMonitorSelected => CallUpDialog != null && !string.IsNullOrEmpty(CallUpDialog.MonitorNumber);

        private void ExecuteInvalidateDuplicateNumberCommand(string number)
        {
            /* all the cameras in the drop down are added by ShowMatchingCallUpCameras,
             * but requesting focus to that drop down during that filtering afresh just
             * dismounts it = breaking any semblance of keyboard focus traversal.
             * So we suppress this particular method's execution at that time,
             * in this context only. */
            if (_suppressInvalidateDuplicateNumberCommand)
                return;

            // Refiltering happens only while a duplicate list is shown; otherwise typing does not
            // open one.
            if (CallUpCameras.Count > 0)
            {
                ShowMatchingCallUpCameras(number);
            }
        }

        public void ShowMatchingCallUpCameras(string cameraNumber, List<ISerDataSource> datasources = null)
        {
            var selectedCam = SelectedCallUpCamera;
            // Since CallUpCamera collection is changing, the SelectedCallUpCamera property gets updated.
            // We need to reset the SelectedCallUpCamera and then check to see if the previous SelectedCallUp is in our new collection for
            // the duplicate numbers. Otherwise, we will be switch cameras as we windup more nubmers.
            SelectedCallUpCamera = null;
            CallUpCameraFilterText = null;
            ISerDataSource reselectedCameraInFilteredList = null;

            // An explicit list is used as given (ExecuteAssignCamera and MonitorSend pass the
            // exact or prefix matches); otherwise cameras are matched by number prefix.
            var camList = datasources ?? RetrieveDataSourcesForCameraNumber(cameraNumber);
            Log.Debug($"{camList.Count} cameras matched number \"{cameraNumber}\".");

            CallUpCameras.Clear();

            // The list is filled only for two or more matches, so a unique match leaves it empty
            // and no drop-down opens. Example: "12" matching 12, 120 and 121 shows three entries,
            // and if 120 was selected before it is selected again.
            if (camList.Count > 1)
            {
                foreach (var cam in camList)
                {
                    CallUpCameras.Add(cam);

                    if (reselectedCameraInFilteredList == null && string.Equals(selectedCam?.ID, cam.ID))
                    {
                        reselectedCameraInFilteredList = cam;
                    }
                }
            }

            if (reselectedCameraInFilteredList != null)
            {
                SelectedCallUpCamera = reselectedCameraInFilteredList;
            }

            // just show drop down if duplicates exist
            if (CallUpCameras.Count > 0)
            {
                // Focus and drop-down opening run later on the dispatcher, after the collection
                // change; the suppression flag is set only around those two calls and reset in
                // finally even if they throw.
                _dispatcher.InvokeAsync(() =>
                {
                    var view = this.CallUpDialog?.duplicateNumberComboBox;
                    if (view != null)
                    {
                        _suppressInvalidateDuplicateNumberCommand = true;
                        try
                        {
                            Keyboard.Focus(view);
                            view.IsDropDownOpen = true;
                        }
                        finally
                        {
                            _suppressInvalidateDuplicateNumberCommand = false;
                        }
                    }
                });
            }
        }

        private bool CallUpCameraFilterPredicate(object arg)
        {
            var cam = arg as ISerDataSource;
            if (cam == null)
                return false;

            // With no filter text every camera passes; items that are not cameras never do.
            if (string.IsNullOrEmpty(CallUpCameraFilterText))
                return true;

            // Case-insensitive substring match on name, number and, for multi-site logins, system
            // name. Example: SystemName "North", Name "Lobby", Number 12 gives "north lobby 12",
            // which matches the filter "LOB".
            var filterText = CallUpCameraFilterText.ToLower();
            var searchTarget = cam.Name?.ToLower();
            if (cam.Number.HasValue)
                searchTarget = $"{searchTarget} {cam.Number.ToString()}";
            if (ShowSystemNames)
                searchTarget = $"{cam.SystemName?.ToLower()} {searchTarget}";

            if (searchTarget?.Contains(filterText) == true)
                return true;

            return false;
        }

        public void HideCellCallUpDialog()
        {
            // Selection and filter are reset immediately; the list is cleared and the dialog
            // hidden on the dispatcher.
            SelectedCallUpCamera = null;
            CallUpCameraFilterText = null;

            _dispatcher.InvokeAsync(() =>
            {
                CallUpCameras.Clear();
                CallUpDialog?.Hide();
            });
        }

        private void ShowCellCallUpDialogWarning(string msg)
        {
            _dispatcher.InvokeAsync(() =>
            {
                CallUpDialog?.ShowWarningMessage(msg);
            });
        }

        public void AssignCameraFromCallUpDialog()
        {
            if (!IsCellCallUpDialogVisible) return;

            _dispatcher.InvokeAsync(() =>
            {
                // The number is read from the dialog's text box on the UI thread when the
                // dispatched work runs, not when this method is called.
                ExecuteAssignCameraCommand(CallUpDialog.cellCallUpNumberTextBox.Text);
            });
        }

        public void GoToPresetFromCallUpDialog(string presetNumber = "")
        {
            // The target cell is captured now, before the dispatched work runs.
            var selectedCell = GetSelectedCell();
            if (selectedCell != null)
            {
                _dispatcher.InvokeAsync(async () =>
                {
                    if (String.IsNullOrEmpty(presetNumber) && _callUpDialog != null)
                        presetNumber = _callUpDialog.cellCallUpNumberTextBox.Text;

                    // Non-numeric input does nothing and the dialog stays open; a valid number
                    // goes to the PTZ controller for the cell's current mode, then the dialog
                    // closes.
                    if (Int32.TryParse(presetNumber, out Int32 num))
                    {
                        var ptzController = GetCurrentPtzController(selectedCell);
                        if (ptzController != null)
                        {
                            await ptzController.GoToPreset(num);
                        }
                        HideCellCallUpDialog();
                    }
                });
            }
        }

        public void JumpToTimeFromCallUpDialog()
        {
            if (!IsCellCallUpDialogVisible) return;

            _dispatcher.InvokeAsync(() =>
            {
                ExecuteJumpToTimeCommand(CallUpDialog.cellCallUpNumberTextBox.Text);
            });
        }

        /// <summary>
        /// Converts a string to a date. See here for format specifications:
        ///     https://msdn.microsoft.com/en-us/library/8kb3ddd4(v=vs.110).aspx#HmmFormatString
        /// Format should be one of 
        ///     HHmm
        ///     Hmm
        ///     HH:mm
        ///     H:mm
        /// </summary>
        /// <param name="value">String of time in the format "HHmm"</param>
        /// <returns>DateTime with date info pre-populated as current date, or null on error</returns>
        private DateTime? ConvertStringToDateTime(string value)
        {
            if (String.IsNullOrEmpty(value))
                return null;

            // Limit the max length of user input to 4 numbers (so that weird y2k dates don't show up.)
            if (value.Length > 4)
                return null;

            // Format the number, to make sure the hour is a 2 digit number
            value = value.PadLeft(4, '0');

            // Since TryParseExact doesn't support single-digit hours, we add back in the colon to make sure it parses.
            value = value.Insert(2, ":");
            // Examples: "930" pads to "0930" and becomes "09:30"; "9" becomes "00:09"; "2460"
            // becomes "24:60" and fails. Only a time is parsed, so the date part is today's date
            // and the Kind is Unspecified.
            if (DateTime.TryParseExact(value, "HH:mm", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime result))
                return result;
            else
                return null;
        }

        /// <summary>
        /// Handles the Enter key in the call-up dialog according to the dialog's current mode.
        /// </summary>
        private void ExecuteCallUpMenuEnterPressedCommand(string number)
        {
            if (!IsCellCallUpDialogVisible) return;

            // Enter acts on the typed number by mode: camera call-up assigns a camera, preset mode
            // triggers a preset, and jump-to-time does nothing here.
            switch (CallUpDialog.CallUpMode)
            {
                case CallUpDialogMode.CameraCallUp:
                    ExecuteAssignCameraCommand(number);
                    break;
                case CallUpDialogMode.TriggerPreset:
                    ExecuteGoToPresetCommand(number);
                    break;
                case CallUpDialogMode.JumpToTime:
                    break;
                default: throw new ArgumentOutOfRangeException($"Unknown value: {CallUpDialog.CallUpMode}");
            }
        }

        private void ExecuteCallUpCameraSelectedCommand(ItemSelectedEventArgs e)
        {
            // The list selection is stored even when the dialog is hidden; only a visible dialog
            // assigns, using the camera's full number rather than the typed prefix.
            SelectedCallUpCamera = e.Item as ISerDataSource;
            if (!IsCellCallUpDialogVisible)
                return;

            var chosenCamera = SelectedCallUpCamera?.Number?.ToString();
            Log.Debug("User selected camera " + chosenCamera + ": \"" + SelectedCallUpCamera?.Name + "\"");
            if (!String.IsNullOrEmpty(chosenCamera))
            {
                ExecuteAssignCameraCommand(chosenCamera);
            }
        }

        private async void ExecuteAssignCameraCommand(string number)
        {
            if (!IsCellCallUpDialogVisible)
                return;

            // A monitor number in the dialog sends the camera to that monitor and cell via
            // MonitorSend; otherwise the camera goes to the selected cell via ExecuteAssignCamera,
            // which is started without being awaited.
            if (!String.IsNullOrEmpty(CallUpDialog.MonitorNumber))
            {
                try
                {
                    await MonitorSend(CallUpDialog.MonitorNumber,
                        CallUpDialog.CellNumber,
                        number);
                }
                catch (Exception ex)
                {
                    Log.DebugException(ex);
                }
            }
            else
            {
                ExecuteAssignCamera(number).RunAsync();
            }
        }

        private void ResetCallUpCameras()
        {
            SelectedCallUpCamera = null;
            CallUpCameras.Clear();
        }
        private async Task ExecuteAssignCamera(string cameraNumber)
        {
            // Empty input shows the not-found warning and resets the duplicate list.
            if (string.IsNullOrEmpty(cameraNumber))
            {
                ShowCellCallUpDialogWarning(PhoenixStrings.DataSourceNotFound);
                ResetCallUpCameras();
                return;
            }

            Log.Debug("Begin assigning datasource, Camera number = " + cameraNumber + ".");
            try
            {
                // Matching is by number prefix, ordered by number; "0" with no such camera clears
                // the selected cell instead of warning.
                var camList = RetrieveDataSourcesForCameraNumber(cameraNumber);
                var ds = camList.FirstOrDefault();
                if (ds == null)
                {
                    if (cameraNumber.Equals("0"))
                    {
                        // Camera number 0 clears the cell
                        if (OnPerformingUserPlaybackAction(UserPlaybackAction.AssigningCellDataSource))
                        {
                            await DisconnectSelectedCell();
                            HideCellCallUpDialog();
                        }
                        return;
                    }
                    else
                    {
                        ShowCellCallUpDialogWarning(PhoenixStrings.DataSourceNotFound);
                        ResetCallUpCameras();
                    }

                    return;
                }

                // With several prefix matches: a single exact match wins ("12" picks 12 over 120);
                // else a selected list camera whose number starts with the input is used;
                // otherwise the matches are shown in the drop-down and nothing is assigned yet.
                // The shown list is the exact matches when there are several, else all prefix
                // matches.
                if (camList.Count > 1)
                {
                    var matchingCamList = camList.Where(cam => cameraNumber.Equals(cam.Number.ToString()));
                    if (matchingCamList.Count() == 1)
                    {
                        ds = matchingCamList.First();
                    }
                    // if Selected Camera has number exactly as supplied string (not just as a prefix)
                    else if (SelectedCallUpCamera?.Number?.ToString().StartsWith(cameraNumber) == true &&
                             camList.Contains(SelectedCallUpCamera))
                    {
                        ds = SelectedCallUpCamera;
                    }
                    else
                    {
                        // stay in command mode whilst displaying list, if (and only if) we truly have multiple matches
                        ShowMatchingCallUpCameras(cameraNumber, matchingCamList.Count() > 1 ? matchingCamList.ToList() : camList);
                        return;
                    }
                }

                // A camera that is not streamable is refused with a warning and the list is reset.
                if (!ds.IsStreamable())
                {
                    ShowCellCallUpDialogWarning(PhoenixStrings.DataSourceNotAvailable);
                    ResetCallUpCameras();
                    return;
                }

                // The dialog is hidden before the assignment; assigning the source the cell
                // already shows sends nothing.
                HideCellCallUpDialog();

                var cell = GetSelectedCell();
                if (cell.DataSourceId == ds.ID)
                    return;

                if (OnPerformingUserPlaybackAction(UserPlaybackAction.AssigningCellDataSource))
                {
                    int monitorNumber = cell.MonitorModel.Number.Value;
                    var isLocal = _localMonitorService.IsLocalMonitor(monitorNumber);
                    await LoadDataSource(cell.MonitorModel.SystemId, string.Empty, cell.MonitorModel.Id, monitorNumber, cell.Index, ds.ID);
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
                ShowCellCallUpDialogWarning(PhoenixStrings.DataSourceNotFound);
                ResetCallUpCameras();
            }
        }

        private void ExecuteGoToPresetCommand(string presetNumber)
        {
            GoToPresetFromCallUpDialog(presetNumber);
        }

        private void ExecuteJumpToTimeCommand(string time)
        {
            // Empty input is ignored without a warning.
            if (string.IsNullOrEmpty(time))
            {
                return;
            }

            try
            {
                DateTime? result = ConvertStringToDateTime(time);

                if (result == null)
                {
                    ShowCellCallUpDialogWarning(PhoenixStrings.TimeIsNotValid);
                    return;
                }

                var resultTime = new DateTime(result.Value.Year, result.Value.Month, result.Value.Day,
                    result.Value.Hour, result.Value.Minute, result.Value.Second, result.Value.Millisecond, result.Value.Kind);
                var day = new DateTime(resultTime.Year, resultTime.Month, resultTime.Day, result.Value.Hour, result.Value.Minute,
                    result.Value.Second, result.Value.Millisecond, result.Value.Kind);
                // The time is always on today's date, so a later time of day is refused rather
                // than read as yesterday. Example: at 14:00, "1500" is refused and "1300" jumps to
                // 13:00 today.
                if (day > DateTime.Now)
                {
                    ShowCellCallUpDialogWarning(PhoenixStrings.CantJumpToTheFuture);
                    return;
                }

                if (!OnPerformingUserPlaybackAction(UserPlaybackAction.Seek))
                    return;

                // The local time is converted to UTC for the playback manager; with no playback
                // manager (empty cell) nothing is sent, but the dialog still closes.
                GetCurrentPlaybackManager()?.JumpToTime(day.ToUniversalTime());
                HideCellCallUpDialog();
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }
        }

        private ISerDataSource RetrieveDataSourceForCameraNumber(string cameraNumber)
        {
            // Exact number match, used by MonitorSend only after the input parsed as an integer.
            // Camera 0 without a match returns null silently so the caller can treat it as
            // clearing the cell.
            int cameraNum = Convert.ToInt32(cameraNumber);
            var ds = _securityManager.Repository.DataSources.Resources.FirstOrDefault(source =>
                source.ShouldAddDataSourceToSourceList() &&
                source.Number == cameraNum);

            if (ds == null)
            {
                // This could be a "clear the cell" attempt, so don't show an error, but clear calluplist
                if (cameraNum != 0)
                {
                    ShowCellCallUpDialogWarning(PhoenixStrings.DataSourceNotFound);
                    ResetCallUpCameras();
                }
                return null;
            }

            return ds;
        }

        public List<ISerDataSource> RetrieveDataSourcesForCameraNumber(string cameraNumber)
        {
            if (string.IsNullOrEmpty(cameraNumber))
                return new List<ISerDataSource>();

            // Prefix match on the number's text, e.g. "12" matches 12, 120 and 1205; a source
            // without a number gives empty text and never matches a non-empty input. Results are
            // ordered by number.
            var filtered = from ds in _securityManager.Repository.DataSources.Resources
                           where ds.ShouldAddDataSourceToSourceList() &&
                                 ds.Number.ToString().StartsWith(cameraNumber)
                           orderby ds.Number
                           select ds;
            return filtered.ToList();
        }

        private int CallUpCameraComparer(ISerDataSource camA, ISerDataSource camB)
        {
            // Orders by system name first for multi-site logins, then by camera name.
            if (_loginManager.ConfigurationModel.UseMultipleSites)
            {
                var systemNameCompareResult = String.Compare(camA.SystemName, camB.SystemName);
                if (systemNameCompareResult != 0)
                {
                    return systemNameCompareResult;
                }
            }

            return String.Compare(camA.Name, camB.Name);
        }

        /// <summary>
        /// Sends the specified cameraNumber to the specified monitorNumber/cellIndex.
        /// </summary>
        private async Task MonitorSend(string monitorNumber, string cellNumber, string cameraNumber)
        {
            int monitorInt;
            // A missing or non-numeric cell number defaults to cell 1; the cell number is used
            // 1-based as typed.
            if (!Int32.TryParse(cellNumber, out int cellInt))
            {
                cellInt = 1;
            }

            ISerDataSource ds = null;
            ISerPlaybackState playbackState = null;
            int camInt;
            // A non-numeric camera number becomes -1, skips the lookup and ends in the not-found
            // warning.
            if (!Int32.TryParse(cameraNumber, out camInt))
            {
                camInt = -1;
            }

            if (camInt != -1)
            {
                var camList = RetrieveDataSourcesForCameraNumber(cameraNumber);
                // The same rules as ExecuteAssignCamera pick among several prefix matches,
                // including showing the drop-down and returning while they stay ambiguous.
                if (camList.Count == 1)
                {
                    ds = camList.First();
                }
                else if (camList.Count > 1)
                {
                    var matchingCamList = camList.Where(cam => cameraNumber.Equals(cam.Number.ToString()));
                    if (matchingCamList.Count() == 1)
                    {
                        ds = matchingCamList.First();
                    }
                    // if Selected Camera has number exactly as supplied string (not just as a prefix)
                    else if (SelectedCallUpCamera?.Number?.ToString().StartsWith(cameraNumber) == true &&
                             camList.Contains(SelectedCallUpCamera))
                    {
                        ds = SelectedCallUpCamera;
                    }
                    else
                    {
                        // stay in command mode whilst displaying list, if (and only if) we truly have multiple matches
                        ShowMatchingCallUpCameras(cameraNumber, matchingCamList.Count() > 1 ? matchingCamList.ToList() : camList);
                        return;
                    }
                }

                // No prefix match falls back to an exact lookup, which for 0 returns null without
                // a warning.
                if (ds == null)
                    ds = RetrieveDataSourceForCameraNumber(cameraNumber);
            }

            string assignmentDataSourceId;
            // Camera 0 with no matching source clears the cell (null id); any other miss warns and
            // stops.
            if (ds != null)
            {
                assignmentDataSourceId = ds.ID;
            }
            else if (camInt == 0)
            {
                // Camera number 0 clears the cell
                assignmentDataSourceId = null;
            }
            else
            {
                ShowCellCallUpDialogWarning(PhoenixStrings.DataSourceNotFound);
                ResetCallUpCameras();
                return;
            }

            // Int32.Parse throws for a non-numeric monitor number; ExecuteAssignCameraCommand
            // catches and logs it.
            monitorInt = Int32.Parse(monitorNumber);

            // Local monitors get the change directly with the typed 1-based cell; others are
            // pushed through the remote monitor service.
            if (_localMonitorService.IsLocalMonitor(monitorInt))
            {
                var cellMod = new MonitorCellModifiedModel()
                {
                    Index = cellInt,
                    NewDataSourceId = assignmentDataSourceId,
                    NewSpeed = playbackState?.Speed,
                    NewTime = playbackState?.Timestamp,
                    OriginalSpeed = Int32.MinValue,
                    OriginalDataSourceId = "NewDataSourceId != OriginalDataSourceId",
                    OriginalTime = DateTime.MinValue
                };

                await _localMonitorService.HandleModifyCellAsync(monitorInt, cellMod, true);
            }
            else
            {
                if (playbackState != null)
                {
                    await _remoteMonitorService.PushDatasourceToMonitor(monitorInt, cellInt, assignmentDataSourceId, (int)playbackState.Speed, playbackState.Timestamp);
                }
                else
                {
                    await _remoteMonitorService.PushDatasourceToMonitor(monitorInt, cellInt, assignmentDataSourceId, null, null);
                }
            }

            HideCellCallUpDialog();
        }

        internal bool ShouldDataSourceStartInPtzMode(ISerDataSource newDataSource)
        {
            // Starting in PTZ requires a PTZ source, the user's automatic-PTZ preference, and that
            // this view model is not part of a sync playback group.
            if (newDataSource == null || !newDataSource.IsPTZ)
                return false;

            // User setting will turn entering PTZ mode off entirely
            if (!_workspaceManager.UserPreferences.IsAutomaticPTZModeEnabled)
                return false;

            // Shared Playback cells will not enter PTZ mode
            var syncCell = this as ICanDoPlayback;
            if (syncCell != null && syncCell.SyncPlaybackManager != null && syncCell.SyncPlaybackManager.IsMemberOfSyncPlaybackGroup(syncCell))
                return false;

            return true;
        }

        private void ReceiveShowCellCallUpDialogMessage(ShowCellCallUpDialogMessage message)
        {
            // Only the active tab responds, so a key press opens one dialog.
            if (message == null || _workspaceManager.GetActiveTabViewModel() != this)
                return;

            ShowCallUpDialog(message.InputKey, CallUpDialogMode.CameraCallUp);
        }

        public void ShowCallUpDialog(Key? triggerKey = null, CallUpDialogMode? mode = null)
        {
            // Opens only when a dialog is attached, not already showing, the action is allowed and
            // a cell is selected; key and mode default to none and camera call-up.
            if ((CallUpDialog != null) && !CallUpDialog.IsShowing &&
                OnPerformingUserPlaybackAction(UserPlaybackAction.CellCallupOpened))
            {
                var cell = GetSelectedCell();
                if (cell != null)
                {
                    var key = triggerKey != null ? triggerKey.Value : Key.None;
                    var callUpMode = mode != null ? mode.Value : CallUpDialogMode.CameraCallUp;
                    _dispatcher.InvokeAsync(() =>
                    {
                        CallUpDialog.DataContext = this;
                        // HasRecordings and IsPresetAvailable are computed from the selected cell
                        // with no notifications of their own, so they are raised here before the
                        // dialog shows. Background priority runs this after pending
                        // higher-priority dispatcher work.
                        NotifyPropertyChanged(nameof(HasRecordings));
                        NotifyPropertyChanged(nameof(IsPresetAvailable));
                        CallUpDialog.Show(key, callUpMode);
                        NotifySelectedCellInputModeChanged(cell);
                    }, DispatcherPriority.Background);
                }
            }
        }

        public void CloseCallUpDialog()
        {
            HideCellCallUpDialog();
        }

        public void UpdateRefreshRate()
        {
        }

        public async Task<bool> MonitorExists(int monitorNumber, int? cellIndex)
        {
            bool rcExists = false;
            // With a cell index the remote service checks that cell on the monitor, otherwise only
            // the monitor.
            if (cellIndex.HasValue)
            {
                rcExists = await _remoteMonitorService.Exists(monitorNumber, cellIndex.Value);
            }
            else
            {
                rcExists = await _remoteMonitorService.Exists(monitorNumber);
            }

            return rcExists;
        }

        public async Task<bool> CanEditMonitor(int monitorNumber)
        {
            return await _remoteMonitorService.UserCanEditMonitor(monitorNumber);
        }
    }
}
