/*
 * Runs one grid cell of a tab: drag and drop, the call-up dialog, maximizing, notifications and
 * loading or unloading of content, for derived cells to build on. The constructor takes its
 * services from the cell environment and wires the commands. It registers for messenger traffic
 * and for its own property changes, so that setting ParentDetail later moves the call-up
 * registration onto that window's token. Call-up input goes from the dialog commands through a
 * prefix lookup on camera numbers, then either to the parent tab's LoadVideo or, when a monitor
 * number is set, to MonitorSend. Load, unload and reload all go through a CellLoader that wraps
 * the two virtual Internal methods. Playback managers are made lazily and stop being made once
 * IsCleanedUp is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Collections;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.DataTypes;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.Interfaces.Maps;
using Dranetia.Phoenix.Interfaces.Monitor;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.Interfaces.Tooltip;
using Dranetia.Phoenix.PluginHost.Extensions;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Cell.Alarms;
using Dranetia.Phoenix.UI.Cell.Audio.Messages;
using Dranetia.Phoenix.UI.Cell.Helpers;
using Dranetia.Phoenix.UI.Cell.Notification;
using Dranetia.Phoenix.UI.Cell.Util;
using Dranetia.Phoenix.UI.Exports;
using Dranetia.Phoenix.UI.FullScreen;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Monitors;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Playback.Scrubber.View;
using Dranetia.Phoenix.UI.Prime.SourceList;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.CollabTab;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Tab.SyncPlayback;
using Dranetia.Phoenix.UI.Tab.TabMode;
using Dranetia.Phoenix.UI.Tucson.Controls;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.DragDrop;
using Dranetia.Phoenix.UI.Util.Shutdown;
using Dranetia.Phoenix.UI.View;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources.Custom.Messages;
using Timer = System.Timers.Timer;
using Dranetia.Phoenix.Common.Components.ComboBoxes;
using Dranetia.Phoenix.Common.Instrumentation.Dispatcher;

namespace Dranetia.Phoenix.UI.Cell
{
    /// <summary>
    /// View model base for cell based views.
    /// </summary>
    public abstract class CellViewModelBase : SeViewModelBase, IDragSource, IHaveTooltip, ICallUpDialogViewModel
    {
        /// <summary>
        /// Interval in milliseconds for the one-shot System.Timers.Timer in
        /// InitializeNotificationCloseTimer, so each notification is removed about 4.3 seconds
        /// after it is shown.
        /// </summary>
        private const double NOTIFICATION_DISMISS_TIME = 4321;

        protected readonly IPlaybackManagerFactory _playbackManagerFactory;
        protected readonly IWorkspaceManager _workspaceManager;
        protected readonly ILoginManager _loginManager;
        protected readonly IBookmarkManager _bookmarkManager;
        protected readonly ISecurityManager _securityManager;
        protected readonly IGlobalWindowManager _globalWindowManager;

        // BEWARE: only access this member from the UI thread. The assumption is that this member is
        // only accessed while in the UI thread during drag/drop events, so no locking or dispatching
        // is implemented.
        protected Cursor _customCursor;
        protected DragDropWindow _newDropWindow = null;
        protected Point? _mouseUpCoord = null;

        /// <summary>
        /// Keys looked up in the ViewModelContext passed to the constructor to get the cell
        /// definition and the cell info; an entry of the wrong type becomes null through the 'as'
        /// casts.
        /// </summary>
        public static readonly string CellDefinitionKey = "CellDefinition";
        public static readonly string CellInfoKey = "CellInfo";

        /// <summary>
        /// Gets this view model and the workspace, bookmark and navigation managers; handles
        /// CellDropCommand directly and also the data source lists passed to LoadDataSources.
        /// </summary>
        protected readonly CellDropHandler _dropHandler;
        private readonly ObservableCollection<string> _notifications;
        /// <summary>
        /// Made with the two Internal callbacks below, so every load, unload and reload goes
        /// through them; it is disposed in both Cleanup and OnBeforeCleanup.
        /// </summary>
        private readonly CellLoader _cellLoader;
        private readonly IMonitorManager _monitorManager;

        private bool _isLoaded;
        private bool _isSharedDisplayMode;
        /// <summary>
        /// Filled again on each SetRemoteControlSelections call; its count decides
        /// IsRemoteControlled, and its first entry gives the input mode.
        /// </summary>
        private readonly List<MonitorCellSelectionModel> _remoteControlSelections = new List<MonitorCellSelectionModel>();
        protected CameraPtzStatus _status;
        protected ISerCellDefinition _cellDefinition;
        protected ISerCell _cellInfo;
        private ITabCell _cellDescriptor;
        /// <summary>
        /// The Alarms setter moves the outgoing list into _previousAlarms before storing the new
        /// one, so the two together show the last change.
        /// </summary>
        protected IList<CellAlarmModel> _alarms;
        protected IList<CellAlarmModel> _previousAlarms;
        private bool _isSelected;
        private bool _isDropTarget;
        private bool _wantsJoystickOrKeyboardInput;
        private bool _isCellHoverControlsVisible;
        private ICellParentDetail _parentDetail;
        private bool _isMaximizedCellActivated;
        private ITucsonController _tucsonController;
        private ICellParentTabViewModel _parentTabViewModel;
        protected IPlaybackManager _playbackManager;
        protected ISyncPlaybackManager _syncPlaybackManager;

        private CellInputMode _lastInputMode;
        /// <summary>
        /// Set to true while ShowMatchingCallUpCameras focuses the duplicate-number combo box and
        /// opens it, so that ExecuteInvalidateDuplicateNumberCommand does nothing if that UI change
        /// raises it again.
        /// </summary>
        private bool _suppressInvalidateDuplicateNumberCommand;
        /// <summary>
        /// Set when the dialog is shown; the first time the overlay is seen hidden afterwards, it
        /// is cleared and a reset message goes to the tab.
        /// </summary>
        private bool _shouldResetCellCallUpDialog;
        private CellCallUpDialog _cellCallUpDialog;
        /// <summary>
        /// Holds the candidates for an ambiguous camera number. ShowMatchingCallUpCameras fills it
        /// only when more than one camera matches; hiding the dialog or a failed assignment empties
        /// it.
        /// </summary>
        private readonly ObservableCollection<ISerDataSource> _callUpCameras = new ObservableCollection<ISerDataSource>();
        private ISerDataSource _selectedCallUpCamera;
        private string _callUpCameraFilterText;
        private bool _isRemoteControlled;
        private MonitorCellInputMode _remoteControlInputMode = MonitorCellInputMode.Passive;

        public abstract void UpdateRefreshRate();

        /// <summary>
        /// Services are copied from the environment first, because CellDropHandler and the
        /// IsSharedDisplayMode read below need them. CellDefinition is set through its property, so
        /// UpdateCellDescriptor already runs here, though it only acts once a TabViewModel parent
        /// is known.
        /// </summary>
        protected CellViewModelBase(ViewModelContext viewModelContext, CellEnvironment cellEnvironment)
        {
            _playbackManagerFactory = cellEnvironment.PlaybackManagerFactory;
            _workspaceManager = cellEnvironment.WorkspaceManager;
            _loginManager = cellEnvironment.LoginManager;
            _bookmarkManager = cellEnvironment.BookmarkManager;
            _securityManager = cellEnvironment.SecurityManager;
            _globalWindowManager = cellEnvironment.GlobalWindowManager;
            _dropHandler = new CellDropHandler(this, _workspaceManager, _bookmarkManager, cellEnvironment.NavigationManager);
            // The loader only keeps the two delegates; overrides of the Internal methods in
            // derived classes are still reached through virtual dispatch.
            _cellLoader = new CellLoader(LoadCellContentAsyncInternal, UnloadCellContentAsyncInternal);
            _monitorManager = cellEnvironment.MonitorManager;
            Dispatcher = cellEnvironment.Dispatcher;

            // Reads MonitorManager again from the environment rather than the _monitorManager
            // field; both refer to the same object.
            RemoteMonitorService = cellEnvironment.MonitorManager.RemoteMonitorService;
            IsSharedDisplayMode = _globalWindowManager.IsSharedDisplayMode;
            _notifications = new SynchronizedObservableCollection<string>();
            CollaborationWatcher = new BindingCollaborationWatcher();

            CellDefinition = viewModelContext[CellDefinitionKey] as ISerCellDefinition;
            CellInfo = viewModelContext[CellInfoKey] as ISerCell;

            // Every command that takes a string gets the raw text from the call-up dialog; parsing
            // and validation happen in the Execute methods, not here.
            CallUpMenuEnterPressedCommand = new RelayCommand<string>(ExecuteCallUpMenuEnterPressedCommand);
            AssignDataSourceCommand = new RelayCommand<string>(ExecuteAssignCameraCommand);
            JumpToTimeCommand = new RelayCommand<string>(ExecuteJumpToTimeCommand);
            GoToPresetCommand = new RelayCommand<string>(ExecuteGoToPresetCommand);
            CallUpCameraSelectedCommand = new RelayCommand<ItemSelectedEventArgs>(ExecuteCallUpCameraSelectedCommand);
            CellDropCommand = new RelayCommand<DragEventArgs>(_dropHandler.CellBase_Drop);
            CellDragEnterCommand = new RelayCommand<DragEventArgs>(CellBase_DragEnter);
            CellDragLeaveCommand = new RelayCommand<DragEventArgs>(CellBase_DragLeave);
            MaximizeCellCommand = new RelayCommand(ExecuteMaximizeCellCommand, CanExecuteMaximizeCellCommand);
            ExitMaximizedCellCommand = new RelayCommand(ExecuteExitMaximizedCellCommand, CanExecuteExitMaximizedCellCommand);
            InvalidateDuplicateNumberCommand = new RelayCommand<string>(ExecuteInvalidateDuplicateNumberCommand);

            // Cells start in navigation input mode; IsInPtzMode and IsPhysicalPTZMode stay false
            // until something switches LastInputMode to PtzInputMode.
            LastInputMode = CellInputMode.NavigationInputMode;

            // Removes any earlier registrations for this instance before registering, so the
            // preference handler is registered once.
            Messenger.Default.Unregister(this);
            Messenger.Default.Register<UserPreferenceChangedMessage>(this, ReceiveUserPreferencesChangedMessage);

            // Listening to its own PropertyChanged lets a ParentDetail change, made through the
            // base Set, also move the call-up message registration.
            PropertyChanged += CellViewModelBase_PropertyChanged;
            // Builds the notification commands and registers for DisplayCellNotificationMessage;
            // the CanStartDrag and drag handlers work without it.
            NotificationPanel();
        }

        /// <summary>
        /// Moves the UpdateCellCallUpDialogMessage registration to the new parent window's
        /// messenger token, so call-up resets sent in one window reach only the cells of that
        /// window.
        /// </summary>
        private void CellViewModelBase_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("ParentDetail"))
            {
                // GetTabMessageToken already returns the new ParentDetail's token here, because
                // the handler runs after the value is stored.
                Messenger.Default.Unregister<UpdateCellCallUpDialogMessage>(this, GetTabMessageToken(), ReceiveUpdateCellCallUpDialogMessage);
                
                if (ParentDetail != null)
                {
                    // With no parent (for example after Cleanup sets ParentDetail to null) the
                    // cell is left with no registration for call-up updates.
                    Messenger.Default.Register<UpdateCellCallUpDialogMessage>(this, GetTabMessageToken(), ReceiveUpdateCellCallUpDialogMessage);
                }
            }
        }

        /// <summary>
        /// Command called when drag object is dropped on cell.
        /// </summary>
        public RelayCommand<DragEventArgs> CellDropCommand { get; private set; }

        /// <summary>
        /// Command called when drag object is in drop target.
        /// </summary>
        public RelayCommand<DragEventArgs> CellDragEnterCommand { get; private set; }

        /// <summary>
        /// Command called when drag object leaves the drop target.
        /// </summary>
        public RelayCommand<DragEventArgs> CellDragLeaveCommand { get; private set; }

        /// <summary>
        /// Test command.
        /// </summary>
        public RelayCommand<RoutedEvent> BubbleTestCommand { get; private set; }

        /// <summary>
        /// Command called to perform action when the enter button is pressed in the call up dialog.
        /// </summary>
        public RelayCommand<string> CallUpMenuEnterPressedCommand { get; private set; }

        /// <summary>
        /// Command called to perform action when the assign camera button is pressed in the call up dialog.
        /// </summary>
        public RelayCommand<string> AssignDataSourceCommand { get; private set; }

        /// <summary>
        /// Command called to perform action when the jump to time button is pressed in the call up dialog.
        /// </summary>
        public RelayCommand<string> JumpToTimeCommand { get; private set; }

        /// <summary>
        /// Command called to perform action when the go to preset button is pressed in the call up dialog.
        /// </summary>
        public RelayCommand<string> GoToPresetCommand { get; private set; }

        /// <summary>
        /// Command called when a selction has been made in the Call Up dialog's selection combobox.
        /// </summary>
        public RelayCommand<ItemSelectedEventArgs> CallUpCameraSelectedCommand { get; private set; }

        /// <summary>
        /// Command called when the selected cell needs to be maximized.
        /// </summary>
        public RelayCommand MaximizeCellCommand { get; private set; }

        /// <summary>
        /// Command called when the maximized cell needs to be exited.
        /// </summary>
        public RelayCommand ExitMaximizedCellCommand { get; private set; }

        /// <summary>
        /// Command called when a camera number is entered in the call up menu that has multiple matching cameras.
        /// </summary>
        public RelayCommand<string> InvalidateDuplicateNumberCommand { get; private set; }

        /// <summary>
        /// Takes the notification text to remove; the close timer calls the same Execute method.
        /// </summary>
        public RelayCommand<string> DismissNotificationCommand { get; private set; }

        /// <summary>
        /// Passes the parent cell view's width through to the virtual AdjustForCellViewSizeChanged,
        /// which does nothing in this class.
        /// </summary>
        public RelayCommand<double> ParentCellViewSizeChangedCommand { get; private set; }

        /// <summary>
        /// Check the source to ensure it is valid for a drag operation. Allow anything for
        /// a drag operation unless specifically not allowed.
        /// </summary>
        /// <param name="source">The drag source.</param>
        public virtual bool CanStartDrag(FrameworkElement source)
        {
            // Video cells need a live overlay panel before they can be dragged; any other view
            // goes straight to the tab-type and PTZ checks below.
            if (source is VideoCellView video)
            {
                if (video.OverlayPanel.Overlay == null)
                    return false;

                // With no scrubber in the visual tree, this returns true right away, before the
                // retrim-tab and PTZ checks below.
                var scrubber = video.FindVisualChildren<PlaybackScrubberV2>().FirstOrDefault();

                if (scrubber == null)
                    return true;

                // don't start the drag when the mouse is in the scrubber area
                var position = Mouse.GetPosition(scrubber);

                // Mouse.GetPosition is relative to the scrubber's top-left, so Y of -40 or more
                // means the pointer is on the scrubber, below it, or within 40 units above it.
                // Example: a pointer 25 units above gives Y = -25 and the drag is refused.
                if (position.Y >= -40d)
                    return false;
            }

            // do not start a drag for cells in the retrim tab
            if (ParentTabViewModel is RetrimTabViewModel)
            {
                Log.Debug("Cancelling drag start inside retrim tab.");
                return false;
            }


            // don't drag a ptz camera unless alt is held down
            if (IsPtzStatus && !Keyboard.IsKeyDown(Key.LeftAlt) && !Keyboard.IsKeyDown(Key.RightAlt))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the object to use as the drag source data context.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>The data context.</returns>
        public object GetDragObject(FrameworkElement source)
        {
            // The view model itself is the drag payload; CellBase_DragEnter finds it again by its
            // data type, CellViewModelBase.
            return this;
        }

        public Type GetDragObjectType()
        {
            return typeof(CellViewModelBase);
        }

        /// <summary>
        /// Drag completed handler.
        /// </summary>
        /// <param name="result">Indicates whether the drag operation was completed successfully or canceled.</param>
        /// <param name="dragObject">The data object.</param>
        /// <param name="newDropWindowCoords">Coordinates for a new tab drop.</param>
        public void DragCompleted(DragDropEffects result, IDataObject dragObject, Rect newDropWindowCoords)
        {
            // Any effect other than None means a drop target accepted the cell, so nothing remains
            // to do. None means it was dropped where nothing took it, and the code below opens it
            // in a new tab window.
            if (result != DragDropEffects.None)
            {
                return;
            }

            // A cell in a sequence or alarm-sequence tab is not moved out; a new window is opened
            // with just its current data source ID, and with no source nothing is sent.
            if (this is VideoCellViewModelBase movingViewModel && IsPartOfSequenceTab(this))
            {
                if (movingViewModel.DataSource != null)
                {
                    var dataSourceStartInfo = new List<IDataSourceStartInfo>() { new DataSourceStartInfo(movingViewModel.DataSource.ID) };
                    Messenger.Default.Send(new NewTabWindowMessage(null, null, null, null, dataSourceStartInfo, null, null, null, null, LaunchContentSourceTriggerType.UNSET_VALUE));
                }
                return;
            }

            // Leaves maximized mode first, because the cell is about to be handed to the new
            // window built from the coordinates in the message below.
            if (IsMaximizedCellActivated)
            {
                ExitMaximizedCellCommand.Execute(null);
            }

            // Sends the whole view model with the drop-window rectangle, marked as a drag-and-drop
            // launch.
            Messenger.Default.Send(new NewTabWindowMessage(newDropWindowCoords, null, null, this, null, null, null, null, null, LaunchContentSourceTriggerType.DRAG_AND_DROP));
        }

        /// <summary>
        /// Asks the remote monitor service whether the monitor exists, or whether that monitor has
        /// the given cell when cellIndex is passed.
        /// </summary>
        public async Task<bool> MonitorExists(int monitorNumber, int? cellIndex = null)
        {
            bool exists = false;
            if (cellIndex != null)
            {
                exists = await RemoteMonitorService.Exists(monitorNumber, cellIndex.Value);
            }
            else
            {
                exists = await RemoteMonitorService.Exists(monitorNumber);
            }

            return exists;
        }

        /// <summary>
        /// Defers wholly to the remote monitor service; no local monitor check is made.
        /// </summary>
        public async Task<bool> CanEditMonitor(int monitorNumber)
        {
            return await RemoteMonitorService.UserCanEditMonitor(monitorNumber);
        }

        /// <summary>
        /// Only SetRemoteControlSelections changes this; it is true exactly when at least one
        /// selection was passed.
        /// </summary>
        public bool IsRemoteControlled
        {
            get => _isRemoteControlled;
            private set => Set(ref _isRemoteControlled, value);
        }

        /// <summary>
        /// Passive until a remote-control selection arrives; derived classes may set it themselves.
        /// </summary>
        public virtual MonitorCellInputMode RemoteControlInputMode
        {
            get { return _remoteControlInputMode; }
            protected set { Set(ref _remoteControlInputMode, value); }
        }

        /// <summary>
        /// A read-only wrapper over the live list, so later SetRemoteControlSelections calls show
        /// through it.
        /// </summary>
        public IReadOnlyCollection<MonitorCellSelectionModel> RemoteControlSelection => _remoteControlSelections.AsReadOnly();

        public IRemoteMonitorService RemoteMonitorService { get; protected set; }
        public IDispatcher Dispatcher { get; set; }

        /// <summary>
        /// Raises a change and writes a debug log line only when the mode really changes; setting
        /// the same mode again is silent.
        /// </summary>
        public CellInputMode LastInputMode
        {
            get
            {
                return _lastInputMode;
            }
            set
            {
                if (Set(ref _lastInputMode, value))
                {
                    Log.Debug(string.Format("InputMode : {0}", _lastInputMode));
                }
            }
        }

        /// <summary>
        /// IsLoadedChanged is called only when the value changes, after the change has been raised.
        /// </summary>
        public bool IsLoaded
        {
            get { return _isLoaded; }
            protected set
            {
                if (Set(ref _isLoaded, value))
                {
                    IsLoadedChanged();
                }
            }
        }

        /// <summary>
        /// Called when the IsLoaded property has been changed. Doesn't use IsLoadedChanged event because base classes may need a notification that this has been changed.
        /// </summary>
        protected virtual void IsLoadedChanged()
        {
        }

        /// <summary>
        /// Always false in this class, and its setter drops the value; LoadLastViewedCamera relies
        /// on a derived class to report loading.
        /// </summary>
        public virtual bool IsLoading
        {
            get { return false; }
            set { }
        }



        /// <summary>
        /// Flags this CellViewModel as selected.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set { Set(ref _isSelected, value); }
        }


        /// <summary>
        /// Determines whether this cell is the target of the drag item.
        /// </summary>
        public bool IsDropTarget
        {
            get { return _isDropTarget; }
            set { Set(ref _isDropTarget, value); }
        }

        /// <summary>
        /// Determines whether the cell wants joystick input.
        /// </summary>
        public bool WantsJoystickOrKeyboardInput
        {
            // Unlike the other setters, this raises PropertyChanged even when the value is
            // unchanged. AllowNavigation returns its opposite.
            get { return _wantsJoystickOrKeyboardInput; }
            set
            {
                _wantsJoystickOrKeyboardInput = value;
                NotifyPropertyChanged("WantsJoystickOrKeyboardInput");
            }
        }

        /// <summary>
        /// Determines whether the Cell Call-up dialog is visible.
        /// </summary>
        public bool IsCellCallUpDialogVisible => CellCallUpDialog != null && CellCallUpDialog.IsCellCallUpOverlayVisible;

        /// <summary>
        /// Determines whether the Cell Call-up Monitor has been selected.
        /// </summary>
        public bool IsCellCallUpMonitorSelected => CellCallUpDialog != null && !string.IsNullOrEmpty(CellCallUpDialog.MonitorNumber);

        /// <summary>
        /// The Cell Call-up Dialog.
        /// </summary>
        public CellCallUpDialog CellCallUpDialog
        {
            // Switching dialogs moves the PropertyChanged subscription from the old dialog to the
            // new one, so only the current dialog drives IsCellCallUpDialogVisible and
            // IsCellCallUpMonitorSelected.
            get { return _cellCallUpDialog; }
            set
            {
                if (value != _cellCallUpDialog)
                {
                    if (_cellCallUpDialog != null)
                    {
                        _cellCallUpDialog.PropertyChanged -= CellCallUpDialog_PropertyChanged;
                    }

                    _cellCallUpDialog = value;

                    if (_cellCallUpDialog != null)
                    {
                        // Removing the handler before adding it keeps one subscription even if
                        // this dialog was already hooked up.
                        _cellCallUpDialog.PropertyChanged -= CellCallUpDialog_PropertyChanged;
                        _cellCallUpDialog.PropertyChanged += CellCallUpDialog_PropertyChanged;
                    }
                }
            }
        }


        /// <summary>
        /// Determines whether the overlays, such as the recorder controls (the play/pause buttons, scrubber).
        /// </summary>
        public virtual bool IsCellHoverControlsVisible
        {
            get { return _isCellHoverControlsVisible; }
            set { Set(ref _isCellHoverControlsVisible, value); }
        }

        /// <summary>
        /// Raises a change on every assignment, equal or not; the constructor starts it from the
        /// global window manager.
        /// </summary>
        public bool IsSharedDisplayMode
        {
            get { return _isSharedDisplayMode; }
            set
            {
                _isSharedDisplayMode = value;
                NotifyPropertyChanged("IsSharedDisplayMode");
            }
        }

        /// <summary>
        /// Passes the dialog's own property changes on as this cell's derived properties, so
        /// bindings to IsCellCallUpDialogVisible and IsCellCallUpMonitorSelected update.
        /// </summary>
        private void CellCallUpDialog_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("IsCellCallUpOverlayVisible"))
            {
                NotifyPropertyChanged("IsCellCallUpDialogVisible");

                // Runs once per show: when the overlay hides after ShowCellCallUpDialog set the
                // flag, the flag is cleared and the tab is told, through this window's token, to
                // reset the dialog with a message carrying null and true.
                if (!IsCellCallUpDialogVisible && _shouldResetCellCallUpDialog)
                {
                    _shouldResetCellCallUpDialog = false;
                    Messenger.Default.Send(new UpdateCellCallUpDialogMessage(null, true), GetTabMessageToken());
                }
            }
            else if (e.PropertyName.Equals("MonitorNumber"))
            {
                NotifyPropertyChanged("IsCellCallUpMonitorSelected");
            }
        }

        /// <summary>
        /// The cameras ptz status.
        /// </summary>
        public CameraPtzStatus Status
        {
            // OnStatusChanged runs only on a real change; IsPtzStatus, IsInPtzMode and
            // IsPhysicalPTZMode are all computed from this value.
            get { return _status; }
            set
            {
                if (Set(ref _status, value))
                {
                    OnStatusChanged();
                }
            }
        }

        /// <summary>
        /// The Cell Definition.
        /// </summary>
        public ISerCellDefinition CellDefinition
        {
            get { return _cellDefinition; }
            set
            {
                // A new definition can change the cell's position in the tab, so the descriptor is
                // rebuilt.
                if (Set(ref _cellDefinition, value))
                {
                    UpdateCellDescriptor();
                }
            }
        }

        /// <summary>
        /// The Cell Information.
        /// </summary>
        public ISerCell CellInfo
        {
            get { return _cellInfo; }
            set { Set(ref _cellInfo, value); }
        }

        /// <summary>
        /// The information about the tab cell we are bound to.
        /// </summary>
        public ITabCell CellDescriptor
        {
            get { return _cellDescriptor; }
        }

        /// <summary>
        /// The tab cell this cell is contained in.
        /// </summary>
        public ICellParentTabViewModel ParentTabViewModel
        {
            // Compared by reference; a new parent is reported as a location change with its
            // current layout, or with null when cleared, so CellDefinition and CellDescriptor
            // listeners refresh too.
            get { return _parentTabViewModel; }
            set
            {
                if (_parentTabViewModel != value)
                {
                    _parentTabViewModel = value;
                    CellLocationChanged(_parentTabViewModel?.CurrentLayout);
                    NotifyPropertyChanged("ParentTabViewModel");
                    NotifyPropertyChanged("IsTabTypeVideo");
                }
            }
        }

        /// <summary>
        /// The parent tab this view model is a part of.
        /// </summary>
        public ICellParentDetail ParentDetail
        {
            get { return _parentDetail; }
            set
            {
                // IsTabTypeVideo depends on the parent, so it is raised here, and the descriptor
                // is rebuilt.
                if (Set(ref _parentDetail, value))
                {
                    NotifyPropertyChanged("IsTabTypeVideo");
                    UpdateCellDescriptor();
                }
            }
        }

        /// <summary>
        /// Is Tab Type Video.
        /// </summary>
        public bool IsTabTypeVideo
        {
            // False when there is no parent tab; otherwise it checks the tab definition's type.
            get
            {
                var tab = ParentTabViewModel;
                return tab != null && tab.TabDefinition.TabType == TabType.Video;
            }
        }

        /// <summary>
        /// Reference comparison, so assigning the same list again does nothing and PreviousAlarms
        /// keeps its value.
        /// </summary>
        public IList<CellAlarmModel> Alarms
        {
            get { return _alarms; }
            set
            {
                if (_alarms != value)
                {
                    PreviousAlarms = _alarms;
                    _alarms = value;
                    NotifyPropertyChanged("Alarms");
                    NotifyPropertyChanged("IsAlarm");
                }
            }
        }

        public IList<CellAlarmModel> PreviousAlarms
        {
            get { return _previousAlarms; }
            set
            {
                if (_previousAlarms != value)
                {
                    _previousAlarms = value;
                    NotifyPropertyChanged("PreviousAlarms");
                }
            }
        }

        /// <summary>
        /// True only for a non-null list with at least one alarm; the Alarms setter raises this
        /// name.
        /// </summary>
        public bool IsAlarm
        {
            get { return Alarms != null && Alarms.Count > 0; }
        }

        /// <summary>
        /// Whether the cell is maximized or not.
        /// </summary>
        public bool IsMaximizedCellActivated
        {
            get { return _isMaximizedCellActivated; }
            set
            {
                if (Set(ref _isMaximizedCellActivated, value))
                {
                    OnIsMaximizedCellActivatedChanged();
                }
            }
        }

        public bool IsMaximizedCellRefreshActivated { get; set; }

        /// <summary>
        /// The notification messages.
        /// </summary>
        public ObservableCollection<string> Notifications
        {
            get { return _notifications; }
        }

        /// <summary>
        /// The old controller is captured before Set replaces it, so OnTucsonControllerChanged gets
        /// the outgoing value and the new one is already in the property.
        /// </summary>
        public ITucsonController TucsonController
        {
            get { return _tucsonController; }
            protected set
            {
                var previousController = _tucsonController;

                if (Set(ref _tucsonController, value))
                {
                    OnTucsonControllerChanged(previousController);
                }
            }
        }

        protected virtual void OnTucsonControllerChanged(ITucsonController fromOldValue)
        {
        }

        /// <summary>
        /// Created on first read, and only for cells that implement ICanDoPlayback and are not
        /// cleaned up; any other cell gets null. After creation the jumped-to-time handler is
        /// attached once.
        /// </summary>
        public IPlaybackManager PlaybackManager
        {
            get
            {
                if (_playbackManager == null && this is ICanDoPlayback && !IsCleanedUp)
                {
                    _playbackManager = _playbackManagerFactory.Get(this as ICanDoPlayback, PlaybackManagerType.SINGLE_CELL);

                    // AttachPlaybackHandlers reads this property again, but the field is set by
                    // then, so no second manager is made.
                    AttachPlaybackHandlers();
                }

                return _playbackManager;
            }
        }

        /// <summary>
        /// Shared by every cell of the same tab, because the factory key is the tab's view model
        /// ID; it needs a parent with a non-empty ID and stays null until then.
        /// </summary>
        public ISyncPlaybackManager SyncPlaybackManager
        {
            get
            {
                // Read again after ResetSyncPlaybackManager clears the field, this fetches the
                // manager for the tab's current ID.
                if (_syncPlaybackManager == null &&
                    ParentTabViewModel != null &&
                    ParentTabViewModel.TabViewModelId != Guid.Empty &&
                    !IsCleanedUp)
                {
                    _syncPlaybackManager = _playbackManagerFactory.Get(ParentTabViewModel.TabViewModelId.ToString(), PlaybackManagerType.SYNC_PLAYBACK);
                    NotifyPropertyChanged("SyncPlaybackManager");
                }

                return _syncPlaybackManager;
            }
        }

        public virtual bool HasRecordings { get { return false; } }

        public virtual bool IsPresetAvailable { get { return false; } }

        /// <summary>
        /// Replaces the list rather than adding to it; an empty collection clears remote control
        /// and leaves RemoteControlInputMode at its last value.
        /// </summary>
        public void SetRemoteControlSelections(IReadOnlyCollection<MonitorCellSelectionModel> remoteControlSelections)
        {
            _remoteControlSelections.Clear();
            _remoteControlSelections.AddRange(remoteControlSelections);

            IsRemoteControlled = _remoteControlSelections.Count > 0;

            if (IsRemoteControlled)
            {
                // Only the first selection's input mode is used, even when several selections are
                // passed.
                RemoteControlInputMode = remoteControlSelections.First().InputMode;
            }
        }
        /// <summary>
        /// Only a PlaybackManagerCore raises JumpedToTimeEvent; any other manager type, or null, is
        /// skipped.
        /// </summary>
        private void AttachPlaybackHandlers()
        {
            var cu = PlaybackManager as PlaybackManagerCore;
            if (cu != null)
            {
                cu.JumpedToTimeEvent += PlaybackManager_HandleJumpedToTimeEvent;
            }
        }

        /// <summary>
        /// Called from Cleanup before IsCleanedUp is set, so the getter it reads still follows the
        /// lazy-creation rule.
        /// </summary>
        private void DetachPlaybackHandlers()
        {
            var cu = PlaybackManager as PlaybackManagerCore;
            if (cu != null)
            {
                cu.JumpedToTimeEvent -= PlaybackManager_HandleJumpedToTimeEvent;
            }
        }

        /// <summary>
        /// The manager raises this for jumps in any cell, so the zero-based index is compared with
        /// this cell's index, and other cells are ignored.
        /// </summary>
        private void PlaybackManager_HandleJumpedToTimeEvent(int index, string dataSourceId, DateTime? dateTime, double speed)
        {
            var desiredIndex = (int)CellDefinition.Index;
            if (desiredIndex != index)
            {
                return;
            }

            // Example: a jump in cell index 2 is reported to the monitor service as cell 3.
            desiredIndex++; // made to work with monitor service, 1 based cell ids
            var updateMonitorMessage = new UpdateMonitorCellMessage(ParentTabViewModel, desiredIndex);
            updateMonitorMessage.DataSourceId = dataSourceId;
            updateMonitorMessage.Time = dateTime;
            updateMonitorMessage.Speed = speed;
            Messenger.Default.Send(updateMonitorMessage);
        }

        /// <summary>
        /// Drops only the cached reference; the next SyncPlaybackManager read asks the factory
        /// again.
        /// </summary>
        public void ResetSyncPlaybackManager()
        {
            _syncPlaybackManager = null;
        }

        public ObservableCollection<ISerDataSource> CallUpCameras => _callUpCameras;

        public ISerDataSource SelectedCallUpCamera
        {
            get { return _selectedCallUpCamera; }
            set { Set(ref _selectedCallUpCamera, value); }
        }

        /// <summary>
        /// Site names appear in the call-up list and filter only when the login configuration uses
        /// multiple sites.
        /// </summary>
        public bool ShowSystemNames => _loginManager.ConfigurationModel.UseMultipleSites;

        public string CallUpCameraFilterText
        {
            get { return _callUpCameraFilterText; }
            set { Set(ref _callUpCameraFilterText, value); }
        }

        /// <summary>
        /// Handed to the combo box as a delegate, so it reads CallUpCameraFilterText each time it
        /// is called, not when it was handed over.
        /// </summary>
        public Func<object, bool> CallUpCameraFilter => CallUpCameraFilterPredicate;

        /// <summary>
        /// Executed when a camera number is enterd in the call up dialog that has multiple matches in the data source list.
        /// </summary>
        /// <param name="number">The camera number entered.</param>
        private void ExecuteInvalidateDuplicateNumberCommand(string number)
        {
            // Skipped while the combo box is being focused and opened, and when there is no list
            // of duplicates to show.
            if (_suppressInvalidateDuplicateNumberCommand) return;

            if (CallUpCameras.Count > 0)
            {
                ShowMatchingCallUpCameras(number);
            }
        }

        /// <summary>
        /// Passing datasources skips the repository lookup; ExecuteAssignCamera and MonitorSend
        /// pass the candidates they already narrowed down.
        /// </summary>
        public void ShowMatchingCallUpCameras(string cameraNumber, List<ISerDataSource> datasources = null)
        {
            var oldCamera = SelectedCallUpCamera;
            ISerDataSource newCamera = null;

            // These MUST be set to null *inside* this function because if called on a separate thread, a thread context switch can occur when setting the Observable collection
            // which causes a crash.  By embedding it inside the function, this won't happen.
            SelectedCallUpCamera = null;
            CallUpCameraFilterText = null;

            // With no list passed, this is a prefix match on the camera number; an empty number
            // gives an empty list.
            var matchingCameras = datasources ?? RetrieveDataSourcesForCameraNumber(cameraNumber);

            Log.Debug($"{matchingCameras.Count} cameras matched number \"{cameraNumber}\".");

            CallUpCameras.Clear();
            // A single match, or none, leaves the list empty, so the dropdown below is not opened.
            if (matchingCameras.Count > 1)
            {
                foreach (var ds in matchingCameras)
                {
                    CallUpCameras.Add(ds);

                    // Keeps the user's earlier choice when the same camera ID is still among the
                    // candidates; otherwise the selection stays null.
                    if (newCamera == null &&
                        string.Equals(oldCamera?.ID, ds.ID))
                        newCamera = ds;
                }
            }

            if (newCamera != null)
                SelectedCallUpCamera = newCamera;

            if (CallUpCameras.Count > 0)
            {
                // Focus and dropdown changes are queued on the UI dispatcher at Input priority, so
                // they run after the collection changes above have been handled.
                DispatcherWrapper.InvokeAsync(() =>
                        {
                            var comboBox = CellCallUpDialog?.duplicateNumberComboBox;
                            if (comboBox != null)
                            {
                                // The flag is cleared in finally, so an exception from focus or
                                // the dropdown cannot leave later duplicate-number commands
                                // blocked.
                                _suppressInvalidateDuplicateNumberCommand = true;
                                try
                                {
                                    Keyboard.Focus(comboBox);
                                    comboBox.IsDropDownOpen = true;
                                }
                                finally
                                {
                                    _suppressInvalidateDuplicateNumberCommand = false;
                                }
                            }
                        },
                        Dispatcher.UnderlyingDispatcher,
                        DispatcherPriority.Input,
                        true);
            }
        }

        /// <summary>
        /// Builds a lower-case search string of optional system name, name and number, then tests
        /// for a substring. Example: system "North", name "Lobby", number 12 gives "north lobby
        /// 12", which matches the filter "BY 1".
        /// </summary>
        private bool CallUpCameraFilterPredicate(object arg)
        {
            var dataSource = arg as Serenity.Interfaces.ISerDataSource;
            if (dataSource == null)
                return false;

            if (string.IsNullOrEmpty(CallUpCameraFilterText))
                return true;

            // Both sides are lowered with the current culture, so the match ignores case.
            var text = CallUpCameraFilterText.ToLower();
            var dataSourceText = dataSource.Name?.ToLower();

            if (dataSource.Number != null)
                dataSourceText += " " + dataSource.Number;

            // If the name is null and there is no number, the result is still " " plus nothing,
            // which only matches filters of spaces.
            if (ShowSystemNames)
                dataSourceText = dataSource.SystemName?.ToLower() + " " + dataSourceText;

            if (dataSourceText != null &&
                dataSourceText.Contains(text))
                return true;

            return false;
        }

        /// <summary>
        /// Opens the dialog in camera call-up mode; the key is passed on to the dialog's Show.
        /// </summary>
        public Task ShowCellCallUpDialog(Key key = Key.None)
        {
            return ShowCellCallUpDialog(key, CallUpDialogMode.CameraCallUp);
        }

        /// <summary>
        /// Null until ParentDetail is set; messages sent or registered with it are scoped to the
        /// parent window.
        /// </summary>
        protected object GetTabMessageToken()
        {
            return ParentDetail?.ParentWindowMessengerToken;
        }

        /// <summary>
        /// Works out which cell the parent should give the dialog to. If UseSelected is false, a
        /// message naming this cell asks for this cell, and one naming another cell asks to revert
        /// to the previous one.
        /// </summary>
        private void ReceiveUpdateCellCallUpDialogMessage(UpdateCellCallUpDialogMessage message)
        {
            var parentDesire = CellCallUpDialogParentDesire.UseSelected;

            if (!message.UseSelected)
            {
                parentDesire = message.ViewModel == this
                    ? CellCallUpDialogParentDesire.UseCell
                    : CellCallUpDialogParentDesire.RevertToPrevious;
            }

            ParentDetail.SetCellCallUpDialog(true, parentDesire);
        }

        /// <summary>
        /// The dialog state is checked once here and again on the dispatcher, because it can change
        /// between the two. A derived playback-action veto stops the dialog from opening, and a
        /// completed task is returned.
        /// </summary>
        public virtual Task ShowCellCallUpDialog(Key key, CallUpDialogMode callUpMode)
        {
            if (CellCallUpDialog != null &&
                    !CellCallUpDialog.IsShowing &&
                    OnPerformingUserPlaybackAction(UserPlaybackAction.CellCallupOpened))
            {
                return Dispatcher.InvokeAsync(() =>
                {
                    // Setting the reset flag here pairs with CellCallUpDialog_PropertyChanged,
                    // which sends the tab reset when this overlay later hides.
                    if (CellCallUpDialog != null &&
                        !CellCallUpDialog.IsShowing)
                    {
                        CellCallUpDialog.Show(key, callUpMode);
                        _shouldResetCellCallUpDialog = true;
                        NotifyPropertyChanged("IsCellCallUpDialogVisible");
                    }
                });
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Selection and filter are cleared at once on the calling thread; the list is cleared and
        /// the dialog hidden later on the dispatcher.
        /// </summary>
        public void HideCellCallUpDialog()
        {
            SelectedCallUpCamera = null;
            CallUpCameraFilterText = null;

            Dispatcher.InvokeAsync(() =>
            {
                CallUpCameras.Clear();
                CellCallUpDialog?.Hide();
            });
        }

        /// <summary>
        /// Shows the warning message on the Cell Call-up window.
        /// </summary>
        /// <param name="msg">The warning message.</param>
        protected void ShowCellCallUpDialogWarning(string msg)
        {
            Dispatcher.InvokeAsync(() => CellCallUpDialog?.ShowWarningMessage(msg));
        }

        /// <summary>
        /// Assigns the the selected camera.
        /// </summary>
        public void AssignCameraFromDialog()
        {
            // Reads the dialog's number text box on the dispatcher, so the text is read at
            // dispatch time, not at call time.
            if (!IsCellCallUpDialogVisible) return;

            Dispatcher.InvokeAsync(() => ExecuteAssignCameraCommand(CellCallUpDialog.cellCallUpNumberTextBox.Text));
        }

        /// <summary>
        /// Moves the tab to a camera's preset if a preset number is selected in the Call Up dialog box
        /// </summary>
        public virtual void GoToPresetFromDialog(string presetNumber = "")
        {
        }

        /// <summary>
        /// Does nothing if the dialog is closed; otherwise the text box value goes through the same
        /// path as the JumpToTime command.
        /// </summary>
        public void JumpToTimeFromCallUpDialog()
        {
            if (!IsCellCallUpDialogVisible) return;

            Dispatcher.InvokeAsync(() => ExecuteJumpToTimeCommand(CellCallUpDialog.cellCallUpNumberTextBox.Text));
        }

        /// <summary>
        /// Converts the string to the DateTime
        /// </summary>
        /// <param name="value">The string to covert.</param>
        private DateTime? ConvertStringToDateTime(string value)
        {
            // Accepts up to four digits as HHmm with zeros added on the left. Example: "930"
            // becomes "0930", then "09:30", which parses to 09:30 on the current date. "12345" is
            // rejected for length, and "2561" becomes "25:61", which fails to parse.
            if (string.IsNullOrEmpty(value))
                return null;

            if (value.Length > 4)
            {
                return null;
            }

            value = value.PadLeft(4, '0');
            value = value.Insert(2, ":");

            DateTime dateOutput;
            // With no date in the input, TryParseExact uses the current date, so only the hour and
            // minute are used by the caller.
            if (DateTime.TryParseExact(value, "HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out dateOutput))
            {
                return dateOutput;
            }

            return null;
        }

        private void ExecuteCallUpMenuEnterPressedCommand(string number)
        {
            if (CellCallUpDialog == null)
            {
                return;
            }

            // Enter acts by dialog mode; in JumpToTime mode this handler does nothing, and any
            // mode not listed throws.
            switch (CellCallUpDialog.CallUpMode)
            {
                case CallUpDialogMode.CameraCallUp:
                    ExecuteAssignCameraCommand(number);
                    break;
                case CallUpDialogMode.TriggerPreset:
                    ExecuteGoToPresetCommand(number);
                    break;
                case CallUpDialogMode.JumpToTime:
                    break;
                default:
                    throw new ArgumentOutOfRangeException($"Unknown value: {CellCallUpDialog.CallUpMode}");
            }
        }

        /// <summary>
        /// Selecting an entry in the duplicates combo box assigns that camera by its number; an
        /// entry with no number just becomes the selection.
        /// </summary>
        private void ExecuteCallUpCameraSelectedCommand(ItemSelectedEventArgs e)
        {
            SelectedCallUpCamera = e.Item as ISerDataSource;

            var cameraNumber = SelectedCallUpCamera?.Number?.ToString();

            Log.Debug("User selected camera " + cameraNumber + ": \"" + SelectedCallUpCamera?.Name + "\"");

            if (!string.IsNullOrEmpty(cameraNumber))
            {
                ExecuteAssignCameraCommand(cameraNumber);
            }
        }

        /// <summary>
        /// Goes to a monitor when the dialog has a monitor number, or else assigns to this cell.
        /// Exceptions from MonitorSend, such as a monitor number that int.Parse rejects, are logged
        /// as warnings, since this async void method cannot be awaited.
        /// </summary>
        private async void ExecuteAssignCameraCommand(string number)
        {
            if (!string.IsNullOrEmpty(CellCallUpDialog.MonitorNumber))
            {
                try
                {
                    await MonitorSend(CellCallUpDialog.MonitorNumber, CellCallUpDialog.CellNumber, number);
                }
                catch (Exception ex)
                {
                    Log.WarnException(ex);
                }
            }
            else
            {
                // Fire-and-forget; ExecuteAssignCamera catches its own exceptions.
                ExecuteAssignCamera(number).RunAsync();
            }
        }

        /// <summary>
        /// Clears the selection and the duplicate list without hiding the dialog, so a warning can
        /// stay visible.
        /// </summary>
        protected void ResetCallUpCameras()
        {
            SelectedCallUpCamera = null;
            CallUpCameras.Clear();
        }

        /// <summary>
        /// Resolves a typed camera number to one streamable data source and loads it into this
        /// cell. Example: "12" matching 12, 120 and 121 picks 12 as the only exact match; matching
        /// 120 and 121 with nothing selected opens the dropdown.
        /// </summary>
        protected virtual async Task ExecuteAssignCamera(string cameraNumber)
        {
            if (string.IsNullOrEmpty(cameraNumber))
            {
                ShowCellCallUpDialogWarning(PhoenixStrings.DataSourceNotFound);
                ResetCallUpCameras();
                return;
            }

            Log.Debug($"Begin assigning datasource, Camera number = {cameraNumber}.");

            try
            {
                // Matches are ordered by number, so the first one is the lowest-numbered camera
                // whose number starts with the text.
                var dataSources = RetrieveDataSourcesForCameraNumber(cameraNumber);

                var dataSource = dataSources.FirstOrDefault();

                if (dataSource is null)
                {
                    // The number "0" with no match means clear the cell: it is disconnected and
                    // the dialog closes, but only if the playback action is allowed.
                    if (cameraNumber.Equals("0"))
                    {
                        if (OnPerformingUserPlaybackAction(UserPlaybackAction.AssigningCellDataSource))
                        {
                            ExecuteDisconnectCommand().RunAsync();
                            HideCellCallUpDialog();
                        }
                    }
                    else
                    {
                        ShowCellCallUpDialogWarning(PhoenixStrings.DataSourceNotFound);
                        ResetCallUpCameras();
                    }

                    return;
                }

                // Several prefix matches: one exact match wins. Otherwise a current dropdown
                // selection that starts with the text and is among the candidates wins. Otherwise
                // the choices are shown for the user to pick.
                if (dataSources.Count > 1)
                {
                    // Compared as strings, so "012" typed by the user never equals a number that
                    // formats as "12".
                    var queryResults = dataSources.Where(ds => cameraNumber.Equals(ds.Number.ToString()));

                    if (queryResults.Count() == 1)
                    {
                        dataSource = queryResults.First();
                    }
                    // There are multiple resource matches and the user has typed in the full number AND that number was selected in the dropdown box.
                    else if (SelectedCallUpCamera?.Number?.ToString().StartsWith(cameraNumber) == true &&
                            dataSources.Contains(SelectedCallUpCamera))
                    {
                        dataSource = SelectedCallUpCamera;
                    }
                    else
                    {
                        // Two or more exact matches are narrowed to just those; otherwise all
                        // prefix matches are offered.
                        ShowMatchingCallUpCameras(cameraNumber, queryResults.Count() > 1 ? queryResults.ToList() : dataSources);
                        return;
                    }
                }

                // A camera that is found but cannot stream keeps the dialog open with a warning
                // instead of loading.
                if (!dataSource.IsStreamable())
                {
                    ShowCellCallUpDialogWarning(PhoenixStrings.DataSourceNotAvailable);
                    ResetCallUpCameras();
                    return;
                }

                // The dialog is hidden before the same-source check, so choosing the camera that
                // is already shown still closes it.
                HideCellCallUpDialog();

                // If dataSource is the same ignore the new assignment request.
                if (CellInfo.DataSourceID == dataSource.ID)
                {
                    return;
                }

                // The parent tab does the load; a veto from the tab's playback capability cancels
                // it after the dialog has closed.
                if (OnPerformingUserPlaybackAction(UserPlaybackAction.AssigningCellDataSource))
                {
                    await ParentTabViewModel.LoadVideo(new LoadVideoParameter(dataSource, this, true, null, true));
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
                ShowCellCallUpDialogWarning(PhoenixStrings.DataSourceNotFound);
                ResetCallUpCameras();
            }
        }

        /// <summary>
        /// Does nothing in this class; the camera number "0" path in ExecuteAssignCamera relies on
        /// derived cells to clear the source.
        /// </summary>
        public virtual async Task ExecuteDisconnectCommand()
        {
            await Task.FromResult(false);
        }

        private void ExecuteGoToPresetCommand(string presetNumber)
        {
            GoToPresetFromDialog(presetNumber);
        }

        /// <summary>
        /// Joins the typed hour and minute with the date being played back, or today's date when no
        /// playback is active. Then it rejects future times and seeks the sync group or this cell's
        /// own playback.
        /// </summary>
        private void ExecuteJumpToTimeCommand(string time)
        {
            if (string.IsNullOrEmpty(time))
                return;

            try
            {
                // Only video cells have playback helpers; other cell types get the
                // data-source-does-not-exist warning.
                if (!(this is VideoCellViewModelBase vcvmb))
                {
                    ShowCellCallUpDialogWarning(PhoenixStrings.DataSourceNotExist);
                    return;
                }

                // Convert the time to DateTime variable
                var time1 = ConvertStringToDateTime(time);
                if (time1 == null)
                {
                    ShowCellCallUpDialogWarning(PhoenixStrings.TimeIsNotValid);
                    return;
                }

                // Starts from the parsed value, which carries today's date, as the fallback date
                // for when no playback position is used.
                var DateToConvert = new DateTime(time1.Value.Year, time1.Value.Month, time1.Value.Day, time1.Value.Hour, time1.Value.Minute, time1.Value.Second, time1.Value.Millisecond, time1.Value.Kind);

                try
                {
                    // Sync playback takes priority when it has been triggered and is active;
                    // otherwise an active single playback gives the date. Errors here are logged
                    // and leave today's date.
                    if (vcvmb.CellPlaybackHelper.HasSyncPlaybackTriggered() &&
                        vcvmb.CellPlaybackHelper.IsSyncPlaybackActive())
                    {
                        DateToConvert = SyncPlaybackManager.Position.ToLocalTime();
                    }
                    else if (vcvmb.CellPlaybackHelper.IsSinglePlaybackActive())
                    {
                        DateToConvert = PlaybackManager.Position.ToLocalTime();
                    }
                }
                catch (Exception ex)
                {
                    Log.DebugException(ex);
                }

                // Only the year, month and day come from the playback position; the time of day is
                // always the typed one. Example: playback at 3 May 18:10 and input "0930" give 3
                // May 09:30.
                var data = new DateTime(DateToConvert.Year, DateToConvert.Month, DateToConvert.Day, time1.Value.Hour, time1.Value.Minute, time1.Value.Second, time1.Value.Millisecond, time1.Value.Kind);

                // Compared with local time, so typing a later hour on today's date is refused.
                if (data > DateTime.Now)
                {
                    ShowCellCallUpDialogWarning(PhoenixStrings.CantJumpToTheFuture);
                    return;
                }

                // A veto from the tab's playback capability stops the seek and leaves the dialog
                // open.
                if (!OnPerformingUserPlaybackAction(UserPlaybackAction.Seek))
                    return;

                // Triggered sync playback seeks the whole group; otherwise only this cell's
                // manager seeks. Both convert to UTC first and report the action to the
                // collaboration watcher.
                if (vcvmb.CellPlaybackHelper.HasSyncPlaybackTriggered())
                {
                    vcvmb.SyncPlaybackManager.JumpToTime(data.ToUniversalTime());
                    CollaborationWatcher.OnCollaborationAction(nameof(ExecuteJumpToTimeCommand));
                }
                else
                {
                    vcvmb.PlaybackManager.JumpToTime(data.ToUniversalTime());
                    CollaborationWatcher.OnCollaborationAction(nameof(ExecuteJumpToTimeCommand));
                }


                HideCellCallUpDialog();
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }

        /// <summary>
        /// Exact-number lookup used by MonitorSend when the prefix search found nothing.
        /// Convert.ToInt32 throws on non-numeric text.
        /// </summary>
        private ISerDataSource RetrieveDataSourceForCameraNumber(string cameraNumber)
        {
            var cameraNum = Convert.ToInt32(cameraNumber);

            var dataSource = _securityManager.Repository.DataSources.Resources.FirstOrDefault(ds => ds.ShouldAddDataSourceToSourceList() && ds.Number == cameraNum);

            if (dataSource == null)
            {
                // Number 0 gives null with no warning, which MonitorSend takes as a request to
                // clear the monitor cell.
                if (cameraNum != 0)
                {
                    ShowCellCallUpDialogWarning(PhoenixStrings.DataSourceNotFound);
                    ResetCallUpCameras();
                }

                return null;
            }

            return dataSource;
        }

        /// <summary>
        /// Retrieves the matches for the given camera number.
        /// </summary>
        /// <param name="cameraNumber">The camera number to find matching resources.</param>
        /// <returns>List of ISerDataSource.</returns>
        public List<ISerDataSource> RetrieveDataSourcesForCameraNumber(string cameraNumber)
        {
            if (string.IsNullOrEmpty(cameraNumber))
            {
                return new List<ISerDataSource>();
            }

            // Prefix match on the formatted number, limited to sources listed in the source list,
            // in ascending number order. Example: "4" matches 4, 40 and 412, but not 14.
            return _securityManager.Repository.DataSources.Resources
                .Where(ds => ds.ShouldAddDataSourceToSourceList() && ds.Number.ToString().StartsWith(cameraNumber))
                .OrderBy(ds => ds.Number)
                .ToList();
        }

        /// <summary>
        /// Orders by system name first when multiple sites are in use, then by camera name, both
        /// with culture-sensitive string comparison.
        /// </summary>
        private int CallUpCameraComparer(ISerDataSource camA, ISerDataSource camB)
        {
            if (_loginManager.ConfigurationModel.UseMultipleSites)
            {
                var siteComparison = string.Compare(camA.SystemName, camB.SystemName);

                if (siteComparison != 0)
                    return siteComparison;
            }

            return string.Compare(camA.Name, camB.Name);
        }

        /// <summary>
        /// Pushes a camera to a monitor cell, locally or through the remote service. A camera
        /// number that does not parse becomes -1, which means send this cell's current source and,
        /// unless it is live, its playback speed and time.
        /// </summary>
        private async Task MonitorSend(string monitorNumber, string cellNumber, string cameraNumber)
        {
            int cellId;
            // A blank or non-numeric cell number goes to cell 1.
            if (!int.TryParse(cellNumber,out cellId))
            {
                cellId = 1;
            }

            string dataSourceId;

            ISerDataSource dataSource = null;
            ISerPlaybackState playbackState = null;

            int cameraInt;
            // A typed "-1" parses to -1 and takes the same current-source path as non-numeric
            // text.
            if (!int.TryParse(cameraNumber, out cameraInt))
            {
                cameraInt = -1;
            }

            if (cameraInt == -1)
            {
                // get current datasource for this cell
                dataSource = null;
                if (this is VideoCellViewModelBase videoCell)
                {
                    dataSource = videoCell.DataSource;
                    playbackState = videoCell.GetCurrentPlaybackManager().GetPlaybackState();
                    // A live cell sends only its data source, with no speed or time.
                    if (playbackState.VcrMode == VcrMode.Live)
                    {
                        // you cannot push playback mode to a monitor if it is
                        // in live mode
                        playbackState = null;
                    }
                }
            }
            else
            {
                // Narrowed the same way as in ExecuteAssignCamera; when the choice is still
                // ambiguous, the dropdown is shown and nothing is sent.
                var matchingCameras = RetrieveDataSourcesForCameraNumber(cameraNumber);

                if (matchingCameras.Count == 1)
                {
                    dataSource = matchingCameras.First();
                }
                else if (matchingCameras.Count > 1)
                {
                    var queryResults = matchingCameras.Where(ds => cameraNumber.Equals(ds.Number.ToString()));

                    if (queryResults.Count() == 1)
                    {
                        dataSource = queryResults.First();
                    }
                    else if (SelectedCallUpCamera?.Number?.ToString().StartsWith(cameraNumber) == true &&
                        matchingCameras.Contains(SelectedCallUpCamera))
                    {
                        dataSource = SelectedCallUpCamera;
                    }
                    else
                    {
                        ShowMatchingCallUpCameras(cameraNumber, queryResults.Count() > 1 ? queryResults.ToList() : matchingCameras);
                        return;
                    }
                }

                // No prefix match falls back to an exact-number lookup, which warns and returns
                // null for a non-zero number.
                dataSource = dataSource ?? RetrieveDataSourceForCameraNumber(cameraNumber);
            }

            if (dataSource != null)
            {
                dataSourceId = dataSource.ID;
            }
            else
            {
                // Camera 0 with no source sends a null ID to clear the monitor cell; any other
                // unresolved number stops with a warning.
                if (cameraInt == 0)
                {
                    dataSourceId = null;
                }
                else
                {
                    ShowCellCallUpDialogWarning(PhoenixStrings.DataSourceNotFound);
                    ResetCallUpCameras();
                    return;
                }
            }

            // int.Parse throws on a non-numeric monitor number; ExecuteAssignCameraCommand catches
            // and logs it.
            int monitorId = int.Parse(monitorNumber);

            // A local monitor gets a cell-modification model handled in-process; a remote one gets
            // the data source ID and the optional speed and time.
            if (_monitorManager.LocalMonitorService.IsLocalMonitor(monitorId))
            {
                var cellModification = new MonitorCellModifiedModel
                {
                    Index = cellId,
                    NewDataSourceId = dataSourceId,
                    NewSpeed = playbackState?.Speed,
                    NewTime = playbackState?.Timestamp,
                    OriginalSpeed = int.MinValue,
                    OriginalDataSourceId = "NewDataSourceId != OriginalDataSourceId",
                    OriginalTime = DateTime.MinValue
                };

                await _monitorManager.LocalMonitorService.HandleModifyCellAsync(monitorId, cellModification, true);
            }
            else
            {
                // The dialog closes only after the push has completed without throwing.
                await RemoteMonitorService.PushDatasourceToMonitor(monitorId, cellId, dataSourceId, (int?)playbackState?.Speed, playbackState?.Timestamp);
            }
            HideCellCallUpDialog();
        }

        /// <summary>
        /// Starts a new PTZ camera in PTZ mode only when automatic PTZ mode is on and synced
        /// playback does not hold it. Each check below returns false first, so order does not
        /// change the result.
        /// </summary>
        internal bool ShouldDataSourceStartInPtzMode(ISerDataSource newDataSource)
        {
            // if the camera is not a PTZ or the PTZ mode is not enabled do not send
            // the camera to ptz mode.

            if (newDataSource == null ||
               newDataSource.IsPTZ == false ||
                _workspaceManager.UserPreferences.IsAutomaticPTZModeEnabled == false)
            {
                return false;
            }

            // For playback cells the group membership decides. The auto-sync check below applies
            // only to other cells that have already made a sync manager.
            if (this is ICanDoPlayback playback &&
                playback.SyncPlaybackManager != null)
            {
                // if this cell along with the others in the group are playing synced content
                // don't put the camera in PTZ mode.
                if (playback.SyncPlaybackManager.IsMemberOfSyncPlaybackGroup(playback))
                {
                    return false;
                }
            }
            else if (_syncPlaybackManager != null && SyncPlaybackManager.IsAutoSyncModeEnabled)
            {
                // if the auto sync is enabled bypass the switching to PTZ mode
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only a maximized cell can leave maximized mode; MaximizeCell toggles it back.
        /// </summary>
        protected bool CanExecuteExitMaximizedCellCommand() => IsMaximizedCellActivated;

        protected bool CanExecuteMaximizeCellCommand()
        {
            if (GetType() == typeof(EmptyCellViewModel))
            {
                return false;
            }

            if (ParentDetail != null && ParentDetail.ParentWindow is ExportRetrimWindow)
            {
                return false;
            }

            var tabViewModel = ParentTabViewModel;
            // && binds tighter than ||, so this refuses when there is no tab, or when the layout
            // is one-by-one and this cell is not maximized. A maximized cell in a one-by-one
            // layout can still run it, so it can exit.
            if (tabViewModel == null || tabViewModel.CurrentLayout.ID == LayoutType.OneByOne.ToLayoutTypeString() && !IsMaximizedCellActivated)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Exiting uses the same toggle as maximizing, because MaximizeCell flips
        /// IsMaximizedCellActivated.
        /// </summary>
        protected virtual void ExecuteExitMaximizedCellCommand() => ExecuteMaximizeCellCommand();
        protected void ExecuteMaximizeCellCommand() => MaximizeCell(true);

        /// <summary>
        /// Toggles this cell's maximized state in its tab. Any other maximized cell is unmaximized
        /// first, the sync playback state is backed up, and the tab is told through a message whose
        /// token is the tab itself. calledFromControlOrder is not read here.
        /// </summary>
        internal virtual void MaximizeCell(bool isUserAction = true, bool calledFromControlOrder = false)
        {
            if (ParentDetail == null)
            {
                return;
            }

            var tabViewModel = ParentTabViewModel;
            if (tabViewModel == null)
            {
                return;
            }

            // Same one-by-one rule as CanExecuteMaximizeCellCommand, checked again for callers
            // that skip the command.
            if (tabViewModel.CurrentLayout.ID == LayoutType.OneByOne.ToLayoutTypeString() && !IsMaximizedCellActivated)
            {
                return;
            }

            // Only user actions can be vetoed by the tab's playback capability; calls with
            // isUserAction false always continue.
            if (isUserAction &&
                !OnPerformingUserPlaybackAction(UserPlaybackAction.MaximizingCell))
            {
                return;
            }

            // Find if there was another maximized cell.  This is the cell that will be unmaximized below.
            CellViewModelBase prevMaxCell = tabViewModel.CellViewModels.FirstOrDefault(c => c.IsMaximizedCellActivated && c.CellInfo.Id != CellInfo.Id);

            // Another cell is found by a different CellInfo.Id, which relies on every cell in the
            // tab having CellInfo set.
            if (prevMaxCell != null)
            {
                prevMaxCell.IsMaximizedCellActivated = false;
                tabViewModel.CellMaximizedInfo = null;
            }

            // Reads the field, not the property, so a manager is not made just to back up its
            // state.
            if (_syncPlaybackManager != null)
            {
                SyncPlaybackManager.BackupSyncPlaybackState(true);
            }

            // Toggle: a maximized cell clears CellMaximizedInfo, and a normal one records itself
            // there. LoadCellContentAsync and UnloadCellContentAsync read that entry.
            if (IsMaximizedCellActivated)
            {
                IsMaximizedCellActivated = false;
                tabViewModel.CellMaximizedInfo = null;
            }
            else
            {
                IsMaximizedCellActivated = true;
                tabViewModel.CellMaximizedInfo = new CellMaximizedModel { MaximizedCellViewModel = this };
            }

            // Sends the new state, after the toggle above.
            Messenger.Default.Send(new CellMaximizedChangeMessage(IsMaximizedCellActivated), tabViewModel);
        }

        /// <summary>
        /// Cell needs to stage the drop, if allowed.
        /// </summary>
        /// <param name="e">The drag event args.</param>
        private void CellBase_DragEnter(DragEventArgs e)
        {
            // Checks run in order: a tab refusal rejects, then launch content and map start info
            // are copied, and another dragged cell is moved. Anything else leaves the event
            // unhandled and this cell not highlighted.
            ICellParentTabViewModel parentTabViewModel = ParentTabViewModel;

            // With no parent tab this check is skipped and the content checks decide.
            if (parentTabViewModel != null && !parentTabViewModel.CanDrop(e.Data))
            {
                IsDropTarget = false;
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                return;
            }

            if (e.IsValidLaunchContent())
            {
                IsDropTarget = true;
                e.Effects = DragDropEffects.Copy;
                e.Handled = true;
                return;
            }

            if (e.Data.GetDataPresent(typeof(CellViewModelBase)))
            {
                IsDropTarget = true;
                e.Effects = DragDropEffects.Move;
                e.Handled = true;
                return;
            }

            if (e.Data.GetDataPresent(typeof(IMapStartInfo)))
            {
                IsDropTarget = true;
                e.Effects = DragDropEffects.Copy;
                e.Handled = true;
                return;
            }

            // The event is not marked handled here, so the default drag processing still applies.
            IsDropTarget = false;
        }

        /// <summary>
        /// Indicate to the cell that the drag has left.
        /// </summary>
        /// <param name="e">The drag event args.</param>
        private void CellBase_DragLeave(DragEventArgs e)
        {
            // Only clears state this cell set, so a leave without a matching enter does not mark
            // the event handled.
            if (IsDropTarget)
            {
                IsDropTarget = false;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Navigation is allowed only while the cell does not want joystick or keyboard input;
        /// derived cells may add more rules.
        /// </summary>
        public virtual bool AllowNavigation()
        {
            return !WantsJoystickOrKeyboardInput;
        }

        /// <summary>
        /// Ignores joystick input here and returns a completed task; derived cells move the camera.
        /// </summary>
        public virtual Task HandleJoystickData(int x, int y, int z, int u)
        {
            return Task.FromResult(0);
        }

        /// <summary>
        /// Makes this cell fullscreen in the cell area.
        /// </summary>
        public void ToggleFullscreen()
        {
            // Goes through the command, not MaximizeCell, so it toggles and may be vetoed as a
            // user action.
            MaximizeCellCommand.Execute(null);
        }

        /// <summary>
        /// Loads the selected camera in this cell.
        /// </summary>
        public void LoadLastViewedCamera()
        {
            // Relies on the derived IsLoading; in this class it is always false and the load goes
            // ahead.
            if (IsLoading)
            {
                Log.Info("Load aborted. Cell is still loading from a previous request.");
                return;
            }

            // Collaboration tabs may refuse cell changes; no parent tab means changes are allowed.
            if (CanChangeSources())
            {
                LastCamera();
            }
        }

        /// <summary>
        /// Checks to see if user is allowed to change sources on a cell.
        /// </summary>
        /// <returns>True if user can change sources; false otherwise.</returns>
        public virtual bool CanChangeSources()
        {
            // if tab member in a collab tab
            if (ParentTabViewModel != null && !ParentTabViewModel.UserCanChangeCells)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reloads the data source the cell showed before, found by ID in the security repository.
        /// It does nothing when there was none, or when the ID is no longer in the repository.
        /// </summary>
        private void LastCamera()
        {
            var previouslyViewedDataSourceId = CellInfo.PreviousDataSourceID;
            if (previouslyViewedDataSourceId == null) return;

            var dataSource = _securityManager.Repository.DataSources.Resources
                .FirstOrDefault(ds => ds.ID == previouslyViewedDataSourceId);

            if (dataSource == null)
                return;

            // The loaded cell's selection follows its IsSelected, unlike ExecuteAssignCamera,
            // which always passes true. The task is not awaited.
            if (OnPerformingUserPlaybackAction(UserPlaybackAction.AssigningCellDataSource))
            {
                ParentTabViewModel.LoadVideo(new LoadVideoParameter(dataSource, this, true, null, IsSelected));
            }
        }

        /// <summary>
        /// Called from the constructor, so every cell handles notification messages from the start.
        /// </summary>
        public void NotificationPanel()
        {
            ParentCellViewSizeChangedCommand = new RelayCommand<double>(ExecuteParentCellViewSizeChangedCommand);
            DismissNotificationCommand = new RelayCommand<string>(ExecuteDismissNotificationCommand);

            Messenger.Default.Register<DisplayCellNotificationMessage>(this, DisplayCellNotificationMessageReceived);
        }

        /// <summary>
        /// override this to implement your notification messages
        /// </summary>
        public virtual void ExceptionCellNotificationConverter(Exception ex)
        {
        }

        private void InitializeNotificationCloseTimer(string messageToDelete)
        {
            // Each notification gets its own one-shot timer that captures the text, so several
            // messages expire separately.
            var notificationCloseTimer = new Timer(NOTIFICATION_DISMISS_TIME);
            notificationCloseTimer.AutoReset = false;
            // Runs once on a thread-pool thread and removes the text without going through the
            // dispatcher, then disposes its timer.
            notificationCloseTimer.Elapsed += (s, e) =>
            {
                ExecuteDismissNotificationCommand(messageToDelete);
                notificationCloseTimer.Dispose();
            };
            notificationCloseTimer.Start();
        }

        /// <summary>
        /// Used for registering the message reciever for displaying cell notification messages.
        /// </summary>
        /// <param name="displayCellNotificationMessage">Custom messaging class to provide in for the notification message to the Cells.</param>
        public void DisplayCellNotificationMessageReceived(DisplayCellNotificationMessage displayCellNotificationMessage)
        {
            // An empty cell ID shows the message only in the selected cell; a specific ID shows it
            // only in the cell whose CellInfo.Id matches.
            if (displayCellNotificationMessage == null)
                return;

            bool doDisplay = false;
            if (displayCellNotificationMessage.CellId == Guid.Empty) // Target ALL panes
            {
                if (IsSelected)
                {
                    doDisplay = true;
                }
            }
            else if (CellInfo.Id == displayCellNotificationMessage.CellId) // Target specific pane
            {
                doDisplay = true;
            }

            if (doDisplay)
            {
                // Text already shown is skipped, which also avoids starting a second close timer
                // for it.
                if (!Notifications.Contains(displayCellNotificationMessage.NotificationText))
                {
                    // The newest notification goes first; the insert runs through the dispatcher,
                    // while the close timer starts at once.
                    Dispatcher.Dispatch(() =>
                    {
                        Notifications.Insert(0, displayCellNotificationMessage.NotificationText);
                    });
                    InitializeNotificationCloseTimer(displayCellNotificationMessage.NotificationText);
                }
            }
        }

        /// <summary>
        /// Uses the same cell targeting as the display handler, but removes directly without the
        /// dispatcher and without raising a Notifications property change.
        /// </summary>
        public void RemoveCellNotificationMessageReceived(RemoveCellNotificationMessage removeCellNotificationMessage)
        {
            if (removeCellNotificationMessage == null)
                return;

            bool doDisplay = false;
            if (removeCellNotificationMessage.CellId == Guid.Empty) // Target ALL panes
            {
                if (IsSelected)
                {
                    doDisplay = true;
                }
            }
            else if (CellInfo.Id == removeCellNotificationMessage.CellId) // Target specific pane
            {
                doDisplay = true;
            }

            if (doDisplay)
            {
                if (Notifications.Contains(removeCellNotificationMessage.NotificationText))
                {
                    Notifications.Remove(removeCellNotificationMessage.NotificationText);
                }
            }
        }

        /// <summary>
        /// Empty in this class; the width comes from ParentCellViewSizeChangedCommand.
        /// </summary>
        protected virtual void AdjustForCellViewSizeChanged(double parentCellViewWidth)
        {
        }

        private void ExecuteParentCellViewSizeChangedCommand(double parentCellViewWidth) => AdjustForCellViewSizeChanged(parentCellViewWidth);

        /// <summary>
        /// Removes one copy of the text, if present, then raises a property change for the whole
        /// collection.
        /// </summary>
        private void ExecuteDismissNotificationCommand(string notificationMessage)
        {
            Notifications.Remove(notificationMessage);
            NotifyPropertyChanged("Notifications");
        }

        /// <summary>
        /// Needs both a PTZ-capable status, Enabled or Disabled, and PTZ input mode.
        /// </summary>
        public bool IsInPtzMode { get { return IsPtzStatus && LastInputMode == CellInputMode.PtzInputMode; } }

        public bool IsPtzStatus { get { return Status == CameraPtzStatus.Enabled || Status == CameraPtzStatus.Disabled; } }

        /// <summary>
        /// Stricter than IsInPtzMode: the status must be Enabled, not just PTZ-capable.
        /// </summary>
        public bool IsPhysicalPTZMode()
        {
            return Status == CameraPtzStatus.Enabled && LastInputMode == CellInputMode.PtzInputMode;
        }

        public BindingCollaborationWatcher CollaborationWatcher { get; }

        protected virtual void OnStatusChanged()
        {
        }

        /// <summary>
        /// Returns a completed task with no effect in this class; derived playback cells restore
        /// sync state.
        /// </summary>
        public virtual Task RestoreSyncPlaybackState()
        {
            return Task.FromResult(false);
        }

        public virtual void InitializePlaybackManagerTimers() { }

        /// <summary>
        /// A null source does nothing. Plugin cells ask the shutdown manager to close with the new
        /// source, while other cells load it through the parent tab without selecting it.
        /// </summary>
        public async Task LoadDataSource(ISerDataSource dataSource, StorageSource dataStorageSource = StorageSource.BOTH_STORAGE)
        {
            if (dataSource == null)
                return;

            if (this is PluginCellViewModel)
            {
                // plug-ins need to handle the load data source disposition
                await CommonViewModelLocator.Resolve<IShutdownManager>().RequestClose(this, dataSource);
            }
            else
            {
                await ParentTabViewModel.LoadVideo(new LoadVideoParameter(dataSource, this, true, null, false));
            }
        }

        public async Task LoadDataSourceAtTime(string dataSourceId, DateTime? time = null)
        {
            // HasValue is an extension from this codebase; an invalid ID is logged, then reported
            // by throwing.
            if (!dataSourceId.HasValue())
            {
                Log.Warn("The DataSource ID must be non-null");
                throw new ArgumentNullException("The DataSource ID must be non-null");
            }

            await LoadDataSourceAtTimeInternalAsync(dataSourceId, time);
        }

        private async Task LoadDataSourceAtTimeInternalAsync(string dataSourceId, DateTime? time)
        {
            if (this is PluginCellViewModel)
            {
                // plug-ins need to handle the load data source disposition
                await CommonViewModelLocator.Resolve<IShutdownManager>().RequestClose(this, dataSourceId, time);
            }
            else
            {
                // Fetched asynchronously by ID; a missing source is only logged and nothing loads.
                var dataSource = await _securityManager.Repository.DataSources.GetDataSourceAsync(dataSourceId, false);
                if (dataSource != null)
                {
                    await ParentTabViewModel.LoadVideo(new LoadVideoParameter(dataSource, this, true, time,
                        this.IsSelected));
                }
                else
                {
                    Log.Warn($"Could not find datasource with ID {dataSourceId}");
                }
            }
        }

        /// <summary>
        /// Loads only when no cell in the tab is maximized or this is the maximized one. Example:
        /// with cell 2 maximized, loading cell 1 does nothing. Failures are logged and reported
        /// through OnCellLoadFailure instead of being thrown.
        /// </summary>
        public async Task LoadCellContentAsync()
        {
            try
            {
                if (ParentTabViewModel?.CellMaximizedInfo == null || ParentTabViewModel?.CellMaximizedInfo?.MaximizedCellViewModel == this)
                {
                    await _cellLoader.Load();
                }
            }
            catch (Exception exception)
            {
                Log.WarnException(exception);
                OnCellLoadFailure();
            }
        }

        /// <summary>
        /// Act on the list of data sources supplied
        /// </summary>
        /// <param name="dataSources">The list of data sources to be acted upon</param>
        public void LoadDataSources(IList<IDataSourceStartInfo> dataSources)
        {
            // Errors while handling the dropped sources are logged as warnings and not passed on
            // to the caller.
            try
            {
                _dropHandler.HandleDataSourcesDrop(dataSources);
            }
            catch (Exception ex)
            {
                Log.WarnException(ex);
            }
        }

        /// <summary>
        /// Feel free to override if you want to know all load failures.
        /// </summary>
        protected virtual void OnCellLoadFailure()
        {
        }

        /// <summary>
        /// Loads this cells content and sets IsLoaded to true.
        /// </summary>
        protected internal virtual Task LoadCellContentAsyncInternal(CancellationToken cancelToken)
        {
            // IsLoaded is set before the monitor message, so a failure while sending still leaves
            // the cell marked loaded.
            IsLoaded = true;
            try
            {
                if (CellDefinition != null)
                {
                    // Reports the one-based cell number and current data source ID, null when
                    // CellInfo is missing, so monitor views stay in step.
                    var updateMonitorMessage = new UpdateMonitorCellMessage(ParentTabViewModel, ((int)CellDefinition.Index + 1));
                    updateMonitorMessage.DataSourceId = CellInfo?.DataSourceID;
                    Messenger.Default.Send(updateMonitorMessage);
                }
                else
                {
                    Log.Debug("Unable to send UpdateMonitorCellDataSourceMessage as CellDefinition is null");
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Follows the same maximized-cell rule as loading; errors are logged at error level and
        /// not thrown.
        /// </summary>
        public async Task UnloadCellContentAsync(bool unloadAll = true)
        {
            try
            {
                if (ParentTabViewModel?.CellMaximizedInfo == null || ParentTabViewModel?.CellMaximizedInfo?.MaximizedCellViewModel == this)
                {
                    await _cellLoader.Unload(unloadAll);
                }
            }
            catch (Exception ex)
            {
                Log.Error("The cell could not unload. Not good.", ex);
            }
        }

        /// <summary>
        /// The returned function is the step to run after unloading. This class only clears
        /// IsLoaded and returns a step that completes at once.
        /// </summary>
        protected internal virtual Task<Func<Task>> UnloadCellContentAsyncInternal(bool unloadAll)
        {
            IsLoaded = false;

            // This is for subclasses so they get a chance to unload async before the after will be called
            return Task.FromResult<Func<Task>>(() => Task.CompletedTask);
        }

        /// <summary>
        /// Perform unload-reload on cell.
        /// </summary>
        /// <param name="doInBetween">Perform action while loaded.</param>
        /// <param name="unloadAll">Preform all unloading, or just video content.  Will also disable/enable all subsequent reloads with TRUE/FALSE.</param>
        public async Task<bool> ReloadCellContentAsync(Func<Task> doInBetween = null, bool unloadAll = true)
        {
            try
            {
                // Runs the derived pre-reload hook first; an exception there counts as a failed
                // reload.
                await OnBeforeReloadCellContent();
                // A null action becomes a no-op, so the loader always gets a step to run between
                // unload and load.
                doInBetween = doInBetween ?? (() => Task.CompletedTask);
                // Returns true only when unload, the in-between step and load all finished without
                // throwing; otherwise the failure is logged, reported and false is returned.
                await _cellLoader.Reload(doInBetween, unloadAll);
                return true;
            }
            catch (Exception ex)
            {
                Log.WarnException(ex);
                OnCellLoadFailure();
                return false;
            }
        }

        protected virtual Task OnBeforeReloadCellContent()
        {
            return Task.CompletedTask;
        }

        // Make sure you call cleanup on the base class.
        public override void Cleanup()
        {
            // Clearing ParentDetail fires the property handler, which unregisters the call-up
            // message and, with a null parent, does not register again.
            ParentDetail = null;

            if (CellCallUpDialog != null)
            {
                CellCallUpDialog.PropertyChanged -= CellCallUpDialog_PropertyChanged;
            }

            // The setter would also detach the handler; detaching above first makes sure it is
            // removed before the field is cleared.
            CellCallUpDialog = null;

            IsSelected = false;

            DetachPlaybackHandlers();
            // Removes every messenger registration for this instance, including preference and
            // notification messages.
            Messenger.Default.Unregister(this);

            // Derived classes must call this base Cleanup, or the loader and messenger
            // registrations stay alive.
            _cellLoader.Dispose();

            base.Cleanup();
        }

        /// <summary>
        /// Derived classes call this before cleanup. Disposal errors are only logged, so
        /// IsCleanedUp is always set afterwards, which stops the lazy playback getters from making
        /// managers.
        /// </summary>
        protected void OnBeforeCleanup()
        {
            try
            {
                _cellLoader.Dispose();
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }

            IsCleanedUp = true;
        }

        /// <summary>
        /// Ignores the layout value; it raises a CellDefinition change and rebuilds the descriptor
        /// from the cell's index in its tab.
        /// </summary>
        public virtual void CellLocationChanged(ISerCellGridDefinition newLayout)
        {
            NotifyPropertyChanged("CellDefinition");
            UpdateCellDescriptor();
        }

        /// <summary>
        /// Works only when the parent is a concrete TabViewModel; otherwise the old descriptor
        /// stays.
        /// </summary>
        private void UpdateCellDescriptor()
        {
            var tab = _parentTabViewModel as TabViewModel;
            if (tab != null)
            {
                // Position is this cell's index in the tab's cell list, which is -1 when the cell
                // is not in it yet.
                _cellDescriptor = new TabCell(tab, tab.CellViewModels.IndexOf(this));
                NotifyPropertyChanged("CellDescriptor");
            }
        }

        /// <summary>
        /// Receives the user preference changed message.
        /// </summary>
        private void ReceiveUserPreferencesChangedMessage(UserPreferenceChangedMessage msg)
        {
            UserPreferencesChangedHandler(msg);
        }

        /// <summary>
        /// Relays the user preference changed message to subscribers.
        /// </summary>
        protected virtual void UserPreferencesChangedHandler(UserPreferenceChangedMessage msg)
        {
            // Only the selected cell reacts. A changed AutoPlayAudioOption uses the new value;
            // enabling AutoStartAudio reapplies the option saved in user preferences.
            if (msg.UserPreferenceName.Equals("AutoPlayAudioOption") && IsSelected)
            {
                var autoPlayAudioOption = (AutoPlayAudioOptions)msg.UserPreferenceValue;
                HandleAutoPlayAudioPreferenceChange(autoPlayAudioOption);
            }
            else if(msg.UserPreferenceName.Equals("AutoStartAudio") && IsSelected && (bool)msg.UserPreferenceValue && _workspaceManager.UserPreferences != null)
            {
                HandleAutoPlayAudioPreferenceChange(_workspaceManager.UserPreferences.AutoPlayAudioOption);
            }
        }

        /// <summary>
        /// In this class, only the None option has an effect: it mutes all cells, with an empty
        /// GUID in the message.
        /// </summary>
        protected virtual void HandleAutoPlayAudioPreferenceChange(AutoPlayAudioOptions autoPlayAudioOption)
        {
            if (autoPlayAudioOption == AutoPlayAudioOptions.None)
            {
                Messenger.Default.Send(new MuteAllMessage(Guid.Empty));
            }
        }

        /// <summary>
        /// With no tab capabilities along the chain the action is allowed; otherwise the selected
        /// tab's playback capability decides for this cell's descriptor.
        /// </summary>
        public virtual bool OnPerformingUserPlaybackAction(UserPlaybackAction action)
        {
            return ParentDetail?.ContainerViewModel?.SelectedTabViewModel?.Capabilities.Playback.OnPerformingUserPlaybackAction(_cellDescriptor, action) ?? true;
        }

        /// <summary>
        /// Checks the given cell, not this one; a null cell or missing parent returns false.
        /// </summary>
        public bool IsPartOfSequenceTab(CellViewModelBase cell)
        {
            if (cell?.ParentTabViewModel?.TabModeViewModel is SequenceTabModeViewModel ||
                cell?.ParentTabViewModel?.TabModeViewModel is AlarmSequenceTabModeViewModel)
                return true;

            return false;
        }

        /// <summary>
        /// Only the call-up dialog's trigger-preset button has a tooltip; any other name, or no
        /// dialog, gives an empty string.
        /// </summary>
        public string GetTooltip(string tooltip = "")
        {
            if (CellCallUpDialog != null && tooltip.Equals(CellCallUpDialog.TriggerPresetButton.Name))
            {
                return GetTooltipForTrigerPressetButton();
            }

            return string.Empty;
        }

        /// <summary>
        /// Empty when no preset is available; derived cells supply IsPresetAvailable.
        /// </summary>
        protected virtual string GetTooltipForTrigerPressetButton()
        {
            if (!IsPresetAvailable)
            {
                return string.Empty;
            }

            return PhoenixStrings.CellCallUpTriggerPresetToolTip;
        }

        /// <summary>
        /// Called after IsMaximizedCellActivated has really changed; empty here for derived cells
        /// to override.
        /// </summary>
        protected virtual void OnIsMaximizedCellActivatedChanged()
        {

        }
    }
}
