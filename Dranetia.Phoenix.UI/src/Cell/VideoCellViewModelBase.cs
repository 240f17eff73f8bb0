/*
 * Sets up the state and construction of a video cell view model: the fields, bindable commands and
 * lazily built transparent cursor here back the rest of the partial class. The constructor copies
 * services out of the VideoCellEnvironment, then builds helpers and child view models, many of
 * which receive this instance so they can call back into the cell. Commands are bound to Execute
 * and CanExecute methods of the class. Three one-shot timers drive showing and hiding of the hover
 * controls. The constructor ends by subscribing to messenger messages, creating action delayers
 * and registering the instance with the memory manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Castle.Core.Internal;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using NodaTime;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Playback;
using Dranetia.Phoenix.Common.Ptz;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.DataTypes;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.Interfaces.Dimensions;
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.Services.Video;
using Dranetia.Phoenix.Shared.EventViewer.Views;
using Dranetia.Phoenix.UI.Alerts.Messages;
using Dranetia.Phoenix.UI.Cell.Analytics;
using Dranetia.Phoenix.UI.Cell.Audio;
using Dranetia.Phoenix.UI.Cell.CellContextMenu;
using Dranetia.Phoenix.UI.Cell.CellContextMenu.Interfaces;
using Dranetia.Phoenix.UI.Cell.Helpers;
using Dranetia.Phoenix.UI.Cell.Models;
using Dranetia.Phoenix.UI.Cell.Plugin;
using Dranetia.Phoenix.UI.Cell.Ptz;
using Dranetia.Phoenix.UI.Cell.Ptz.LinkedPtz;
using Dranetia.Phoenix.UI.Cell.Ptz.Mouse;
using Dranetia.Phoenix.UI.Cell.Util;
using Dranetia.Phoenix.UI.Dialogs;
using Dranetia.Phoenix.UI.Playback;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Prime.SourceList;
using Dranetia.Phoenix.UI.Tab.Navigation;
using Dranetia.Phoenix.UI.Tucson;
using Dranetia.Phoenix.UI.Tucson.Controls;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Tucson.Core.Immersive;
using CellLayout = Dranetia.Phoenix.UI.Tucson.Core.Immersive.CellLayout;
using Dranetia.Phoenix.UI.Tucson.Core.Messages;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Connection;
using Dranetia.Phoenix.UI.Util.Shutdown;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity;
using Dranetia.Serenity.Enums;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using GalaSoft.MvvmLight;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.Interfaces.Overlays;
using Dranetia.Phoenix.UI.Tucson.SourceManagers;
using Dranetia.Phoenix.Common.Events;

namespace Dranetia.Phoenix.UI.Cell
{
    /// <summary>
    /// Viewmodel that serves as the base for all VideoCell controls.
    /// </summary>
    public partial class VideoCellViewModelBase : CellViewModelBase, ICanPtz, ICanMousePtz, IHaveTucsonController, IHaveSize, ICanDoPlayback, INotifyPropertyChanged, ICanCleanup,
                                          IEditBookmarkView, IReceiveStreamMessages, IHaveElement, ICanShutdown, IActionableItem, ICanToggleFullScreen, IHaveEscapeKeyHandler, IHaveAuxAndRelays,
                                          ICellAdvancedAnalyticsSupport
    {
        #region Constants

        /// <summary>
        /// Shared by every cell. It stays null until TransparentCursor is first read, and then
        /// holds the same cursor for every later read.
        /// </summary>
        private static Cursor TRANSPARENT_CURSOR;

        #endregion

        private readonly ITucsonControllerFactory _tucsonControllerFactory;

        private readonly ISchedulerFactory _schedulerFactory;

        private readonly ICellDataSourceHelper _cellDataSourceHelper;

        private readonly CellQuickExportHelper _cellQuickExportHelper;

        private readonly ISendToHelper _sendToHelper;

        private readonly IConnectionManager _connectionManager;
        private readonly IAudioPlayer       _audioPlayer;

        private readonly CellRefreshHelper _cellRefreshHelper;

        private readonly MousePtzManager _mousePtzManager;

        private readonly IModalDialogService _modalDialogService;

        /// <summary>
        /// Starts true, so a freshly built cell reports itself as loading until something clears
        /// the flag.
        /// </summary>
        private bool _isLoading = true;

        private bool _isStickyLoading;

        /// <summary>
        /// Readonly and created once, so this TaskCompletionSource can be completed only once for
        /// the life of the cell.
        /// </summary>
        private readonly TaskCompletionSource<bool> _loadingSource = new TaskCompletionSource<bool>();

        private bool _disconnecting;

        private bool _isZoomToBoxActive;

        /// <summary>
        /// Not initialized here; the constructor calls InitializeStickyLoadingDisposable near its
        /// end.
        /// </summary>
        private RefCountDisposable _stickyLoadingDisposable;

        /// <summary>
        /// Unlike _loadingSource this field is not readonly, so it can be swapped for a fresh
        /// source, since a completed TaskCompletionSource cannot be reset.
        /// </summary>
        private TaskCompletionSource<bool> _videoShowing = new TaskCompletionSource<bool>();

        /// <summary>
        /// Starts as Disposable.Empty rather than null, so it can be disposed or replaced without a
        /// null check.
        /// </summary>
        private IDisposable _timestampSubscription = Disposable.Empty;

        /// <summary>
        /// One-shot 250 ms delay before hover controls appear on mouse enter. With AutoReset false,
        /// each Start raises Elapsed once. Unlike the two hide timers, this field is not readonly.
        /// </summary>
        private System.Timers.Timer _showHoverControlsOnEnterTimer = new System.Timers.Timer(250)
        {
            AutoReset = false
        };

        /// <summary>
        /// One-shot 500 ms delay before hover controls hide after the mouse leaves.
        /// </summary>
        private readonly System.Timers.Timer _hideHoverControlsOnLeaveTimer = new System.Timers.Timer(500)
        {
            AutoReset = false
        };

        /// <summary>
        /// One-shot 3 s timer that hides hover controls when nothing holds them open.
        /// </summary>
        private readonly System.Timers.Timer _hideHoverControlsOnQuiescenceTimer = new System.Timers.Timer(3000)
        {
            AutoReset = false
        };

        /// <summary>
        /// Uses the same empty-disposable default as _timestampSubscription.
        /// </summary>
        private IDisposable _loopTimer = Disposable.Empty;

        private readonly IClipManager        _clipManager;
        private readonly INavigationManager   _navigationManager;
        private readonly IShutdownManager     _shutdownManager;
        private readonly IClock               _clock;
        private readonly IJoystickManager     _joystickManager;
        private readonly IMemoryManager       _memoryManager;
        private readonly VideoCellEnvironment _viewModelEnvironment;
        private readonly string               _memoryManagerRegistrationKey;

        private readonly IActionDelayer _alarmStatusMessageReceivedDelayer;
        private readonly IActionDelayer _isLoadingDelayer;
        private          bool           _forceDowngradedStream;

        private int _videoOutCounter;
        private bool _isFullViewEnabled;

        private bool _showCameraNameAndDateStamp;

        private Instant _timestamp;
        private int     _delayDigitalPtzStateChangeCheck;
        private bool    _notifyAtDigitalPTZExit;

        private          bool      _restoringPtzState  = false;
        private          bool      _restorePreviousPtzMode = false;
        private readonly IActionDelayer _streamStateDelayer;
        private readonly IActionDelayer _aspectRatioDelayer;

        private OnScreenDataSource _lastOnScreenDataSource;

        private bool _isCancelled;
        private bool _isChangingDataSource;

        private bool _isAdvancedAnalyticsLicensed;
        /// <summary>
        /// Starts as an empty list rather than null.
        /// </summary>
        private IList<AnalyticBehaviorType> _availableAdvancedAnalyticsBehaviorTypes = new List<AnalyticBehaviorType>();
        private bool _hasOnvifAnalytics;

        private bool _isEventViewerVisible;

        private CellEventViewerViewModel _cellEventViewerViewModel;

        private readonly IActionDelayer _applyTimestampSettingsDelayer;

        private bool _toggleSourceTooltip;

        private ISerDataInterface _dataInterface;

        private bool _permissionError;
        private bool _sourceOffline;

        /// <summary>
        /// Size.Empty until a real resolution is set. The source aspect ratio defaults to 1,
        /// meaning width equals height.
        /// </summary>
        private Size _videoResolution = Size.Empty;
        private double _sourceVideoAspectRatio = 1;

        private RefreshRate _refreshRate;
        private DataSourceThumbnailViewModel _dataSourceThumbnailViewModel;

        /// <summary>
        /// Fixed list of four storage choices, in display order, taken from localized strings.
        /// </summary>
        public List<string> DataStorageSourceOptions { get; } = new List<string>()
        {
            PhoenixStrings.AllRecordedItem,
            PhoenixStrings.DefaultRecordedFootageItem,
            PhoenixStrings.DownloadedFromCameraItem,
            PhoenixStrings.AvailableFromCameraItem
        };

        /// <summary>
        /// Held weakly, so this view model alone does not keep the element alive.
        /// </summary>
        private System.WeakReference<IElement> _element;

        public ConsolidatingToggleCommand ActivatePtzCommand { get; private set; }

        public ConsolidatingToggleCommand ActivateDigitalPtzCommand { get; private set; }

        public ConsolidatingToggleCommand LockPtzCommand { get; private set; }

        public RelayCommand DisconnectCommand { get; private set; }

        public RelayCommand<Storyboard> JoinSyncPlaybackGroupCommand { get; private set; }

        public RelayCommand<Storyboard> LeaveSyncPlaybackGroupCommand { get; private set; }

        public RelayCommand ZoomInBeginCommand { get; private set; }

        public RelayCommand ZoomOutBeginCommand { get; private set; }

        public RelayCommand ZoomEndCommand { get; private set; }

        public AsyncDelegateCommand<CellLayout> SetImmersiveCellLayoutCommand { get; private set; }

        public RelayCommand GetImmersiveCellLayoutCommand { get; private set; }

        public RelayCommand<MouseEventArgs> CellMouseEnterCommand { get; private set; }

        public RelayCommand<MouseEventArgs> CellMouseLeaveCommand { get; private set; }

        public RelayCommand<MouseWheelEventArgs> CellMouseWheelCommand { get; private set; }

        public RelayCommand<MouseEventArgs> CellPreviewMouseLeftButtonDown { get; private set; }

        public RelayCommand<MouseButtonEventArgs> CellMouseLeftButtonDownCommand { get; private set; }

        public RelayCommand<SizeChangedEventArgs> SizeChangedCommand { get; private set; }

        public RelayCommand InvestigateCommand { get; private set; }

        public RelayCommand InvestigateDistributedStorageCellElementCommand { get; private set; }

        public RelayCommand<MouseEventArgs> MouseEnterOncamStorageBtnCommand { get; private set; }

        public RelayCommand<MouseEventArgs> MouseLeaveOncamStorageBtnCommand { get; private set; }

        public RelayCommand<object> ExportCommand { get; set; }

        public AsyncDelegateCommand DataStorageSourceChangedCommand { get; }

        public AsyncOneAtATimeCommand RemoveSelfDowngradeCommand { get; }

        public AsyncDelegateCommand<ZoomToBoxData> ZoomToBoxCommand { get; }

        public ICommand ToggleEventViewerCommand { get; }

        public bool IsCreated { get; set; }

        protected ElementCreationMonitor ElementCreationMonitor { get; private set; }

        protected static Cursor TransparentCursor
        {
            get
            {
                // Built on first access from a named cursor resource and cached in the static
                // field for all later reads.
                if (TRANSPARENT_CURSOR == null)
                {
                    TRANSPARENT_CURSOR = CursorHelper.CreateCursor(@"TransparentCursor");
                }

                return TRANSPARENT_CURSOR;
            }
        }

        public LinkedPtzHelper LinkedPtzHelper { get; }

        /// <summary>
        /// The same object as LinkedPtzHelper, exposed through the ILinkedPtzOperations interface.
        /// </summary>
        public ILinkedPtzOperations LinkedPtzOperations => LinkedPtzHelper;

        private readonly CellBookmarkHelper _cellBookmarkHelper;

        private bool _hasAddBookmarkPermission;

        private bool _hasAddPrivateBookmarkPermission;

        private bool _shouldDisableBookmarkAndSnapshotOnStreamError;

        private bool _hasDeleteBookmarkPermission;

        private bool _hasLockBookmarkPermission;

        private BookmarkModel _editBookmark;

        private bool _editBookmarkStaysOpen;

        private bool _hasVideo;

        /// <summary>
        /// Null-object defaults: both the error and the warning start as the shared no-error
        /// message instead of null.
        /// </summary>
        private IStreamErrorMessage _streamErrorMessage = NoErrorStreamMessage.Instance;

        private IStreamErrorMessage _streamWarningMessage = NoErrorStreamMessage.Instance;

        private double _zoom = 50;

        /// <summary>
        /// Starts as a NullDataSource rather than null, so the field always holds an object before
        /// a real source is assigned.
        /// </summary>
        private ISerDataSource _dataSource = new NullDataSource();

        private CellVcrControlsViewModel _cellVcrControlsViewModel;

        private Dranetia.Phoenix.Common.Ptz.ZoomMapViewModel _zoomMapViewModel;

        private Dranetia.Phoenix.UI.Cell.Audio.AudioViewModel _audioViewModel;

        private SnapshotViewModel _snapshotViewModel;

        private ICellContextMenuViewModel _cellContextMenuViewModel;

        private PlaybackCommandFeedback _currentFeedback;

        private bool _hasExportPermission;

        private IPluginViewModel _pluginViewModel;

        private bool _isAltKeyDown;

        private bool _isPtzButtonVisible = true;

        private bool _isCellMouseHover;

        private bool _isToolBarOverlaysHover;

        private IDataSourceViewModel _dataSourceViewModel;

        private bool _bottomControlsWrapped;

        private bool _topControlsWrapped;

        private bool _playbackScrubberIsExpanded = false;

        private bool _isDigitalPtzButtonVisible;

        private bool _isSnapshotSaved;

        private CellLayout _immersiveCellLayout = CellLayout.Thumbnail;

        private string _cameraFromAggregatedSiteTooltipText;

        public VideoCellViewModelBase(ViewModelContext viewModelContext, VideoCellEnvironment videoCellEnvironment)
            : base(viewModelContext, videoCellEnvironment)
        {
            IsCreated = false;
            _viewModelEnvironment = videoCellEnvironment;
            _tucsonControllerFactory = videoCellEnvironment.TucsonControllerFactory;
            _schedulerFactory = videoCellEnvironment.SchedulerFactory;
            _sendToHelper = videoCellEnvironment.SendToHelper;
            // Assigned before the helpers and toggle commands below that take Dispatcher as an
            // argument. If it were moved later, they would receive whatever value the property
            // held before.
            Dispatcher = videoCellEnvironment.Dispatcher;
            _connectionManager = videoCellEnvironment.ConnectionManager;
            _clipManager = videoCellEnvironment.ClipManager;
            _navigationManager = videoCellEnvironment.NavigationManager;
            _shutdownManager = videoCellEnvironment.ShutdownManager;
            _clock = videoCellEnvironment.Clock;
            _joystickManager = videoCellEnvironment.JoystickManager;
            _memoryManager = videoCellEnvironment.MemoryManager;
            _modalDialogService = videoCellEnvironment.ModalDialogService;

            // A single Logger instance is shared by CellRefreshHelper and VideoStatsViewModel.
            var logger = new Logger();

            // One-second delayer for the loading flag. Its two flags match those of the
            // stream-state, aspect-ratio and timestamp delayers created further down.
            _isLoadingDelayer = videoCellEnvironment.SchedulerFactory.GetActionDelayer(TimeSpan.FromSeconds(1), false, true);
            _cellRefreshHelper = new CellRefreshHelper(this, Messenger.Default, logger, Dispatcher);
            _mousePtzManager = new MousePtzManager(this, _schedulerFactory.GetUIScheduler(), Dispatcher);
            // Takes the same memory manager that this instance registers with at the end of the
            // constructor.
            ElementCreationMonitor = new ElementCreationMonitor(_memoryManager);

            // The lambda is async, so RelayCommand returns at the first await and the disconnect
            // then continues on its own.
            DisconnectCommand = new RelayCommand(async () => await ExecuteDisconnectCommand());
            JoinSyncPlaybackGroupCommand = new RelayCommand<Storyboard>(ExecuteJoinSyncPlaybackGroupCommand, CanExecuteJoinSyncPlaybackGroupCommand);
            LeaveSyncPlaybackGroupCommand = new RelayCommand<Storyboard>(ExecuteLeaveSyncPlaybackGroupCommand, CanExecuteLeaveSyncPlaybackGroupCommand);
            ActivatePtzCommand = new ConsolidatingToggleCommand(ExecuteActivatePtzCommand, CanExecutePtzCommand, 200, Dispatcher);
            ActivateDigitalPtzCommand = new ConsolidatingToggleCommand(ExecuteActivateDigitalPtzCommand, CanActivateDigitalPtz, 500, Dispatcher);
            LockPtzCommand = new ConsolidatingToggleCommand(ExecuteLockPtzCommand, CanExecuteLockPtzCommand, 500, Dispatcher);
            // The zoom commands start the CellPtzHelper call through RunAsync and do not wait for
            // it. CellPtzHelper is assigned further down, but the lambdas read it only when a
            // command executes.
            ZoomInBeginCommand = new RelayCommand(() => Dranetia.Phoenix.Common.Extensions.TaskExtensions.RunAsync(CellPtzHelper.ZoomInBegin()));
            ZoomOutBeginCommand = new RelayCommand(() => Dranetia.Phoenix.Common.Extensions.TaskExtensions.RunAsync(CellPtzHelper.ZoomOutBegin()));
            ZoomEndCommand = new RelayCommand(() => Dranetia.Phoenix.Common.Extensions.TaskExtensions.RunAsync(CellPtzHelper.ZoomEnd()));
            SetImmersiveCellLayoutCommand = new AsyncDelegateCommand<CellLayout>(ExecuteSetImmersiveCellLayoutCommand);
            GetImmersiveCellLayoutCommand = new RelayCommand(() => Dranetia.Phoenix.Common.Extensions.TaskExtensions.RunAsync(ExecuteGetImmersiveCellLayoutCommand()));
            CellMouseEnterCommand = new RelayCommand<MouseEventArgs>(ExecuteCellMouseEnterCommand);
            CellMouseLeaveCommand = new RelayCommand<MouseEventArgs>(ExecuteCellMouseLeaveCommand);
            CellMouseWheelCommand = new RelayCommand<MouseWheelEventArgs>(ExecuteCellMouseWheelCommand, CanExecuteCellMouseWheelCommand);
            CellPreviewMouseLeftButtonDown = new RelayCommand<MouseEventArgs>(ExecuteCellPreviewMouseLeftButtonDown);
            CellMouseLeftButtonDownCommand = new RelayCommand<MouseButtonEventArgs>(ExecuteCellMouseLeftButtonDownCommand);
            DataStorageSourceChangedCommand = new AsyncDelegateCommand(ExecuteStorageSourceChangedCommand);
            RemoveSelfDowngradeCommand = new AsyncOneAtATimeCommand(ExecuteRemoveSelfDowngradeCommand);
            ToolBarOverlaysMouseEnterCommand = new RelayCommand<MouseEventArgs>(ExecuteToolBarOverlaysMouseEnterCommand);
            ToolBarOverlaysMouseLeaveCommand = new RelayCommand<MouseEventArgs>(ExecuteToolBarOverlaysMouseLeaveCommand);
            PtzMouseLeftButtonUpCommand = new RelayCommand<MouseEventArgs>(ExecutePtzMouseLeftButtonUpCommand);
            ZoomToBoxCommand = new AsyncDelegateCommand<ZoomToBoxData>(ExecuteZoomToBoxCommand, CanExecuteZoomToBoxCommand);
            SizeChangedCommand = new RelayCommand<SizeChangedEventArgs>(ExecuteSizeChangedCommand);
            CloseCommand = new RelayCommand(ExecuteCloseCommand);

            // No SynchronizingObject is set, so these Elapsed handlers run on thread-pool threads.
            // In this one, KeepCellHoverControlsHidden takes priority: the controls are forced
            // hidden and the overlay is left as it is.
            _showHoverControlsOnEnterTimer.Elapsed += (s, e) =>
            {
                if (KeepCellHoverControlsHidden)
                {
                    IsCellHoverControlsVisible = false;
                    return;
                }

                IsCellHoverControlsVisible = true;
                SetOverlayVisibility(true);
            };

            // If the controls must stay visible or the scrubber context menu is open, the timer
            // re-arms itself instead of hiding, polling every 500 ms. For example, a menu that
            // closes 1.2 s after the leave lets the controls hide at the 1.5 s check. After
            // hiding, the overlay falls back to the name-and-date-stamp preference.
            _hideHoverControlsOnLeaveTimer.Elapsed += (s, e) =>
            {
                if (KeepCellHoverControlsVisible || (PlaybackManager != null && PlaybackManager.ScrubberViewModel.IsScrubberContextMenuOpen))
                {
                    _hideHoverControlsOnLeaveTimer.Start();
                    return;
                }

                HideCellHoverControls();
                SetOverlayVisibility(ShowCameraNameAndDateStamp);
            };

            // Uses the same re-arm pattern every 3 s, but only KeepCellHoverControlsVisible holds
            // the controls open here. It clears IsCellHoverControlsVisible directly instead of
            // calling HideCellHoverControls.
            _hideHoverControlsOnQuiescenceTimer.Elapsed += (s, e) =>
            {
                if (KeepCellHoverControlsVisible)
                {
                    _hideHoverControlsOnQuiescenceTimer.Start();
                    return;
                }

                IsCellHoverControlsVisible = false;
                SetOverlayVisibility(ShowCameraNameAndDateStamp);
            };

            InvestigateCommand = new RelayCommand(ExecuteInvestigateCommand);
            InvestigateDistributedStorageCellElementCommand = new RelayCommand(ExecuteInvestigateDistributedStorageCellElementCommand);
            MouseEnterOncamStorageBtnCommand = new RelayCommand<MouseEventArgs>(ExecuteMouseEnterOncamStorageBtnCommand);
            MouseLeaveOncamStorageBtnCommand = new RelayCommand<MouseEventArgs>(ExecuteMouseLeaveOncamStorageBtnCommand);
            ToggleEventViewerCommand = new RelayCommand(ExecuteToggleEventViewerCommand);

            RegisterForMessages();

            // If the workspace manager or its preferences are missing, ShowCameraNameAndDateStamp
            // keeps its default of false.
            if (_viewModelEnvironment.WorkspaceManager?.UserPreferences != null)
            {
                ShowCameraNameAndDateStamp = _viewModelEnvironment.WorkspaceManager.UserPreferences.ShowSourceNames;
            }

            // Subscribed after the preference is applied, so that initial assignment does not go
            // through VideoCellViewModelBase_PropertyChanged.
            PropertyChanged += VideoCellViewModelBase_PropertyChanged;

            CellPlaybackHelper = new CellPlaybackHelper(this, _viewModelEnvironment.SecurityManager);
            _cellDataSourceHelper = _viewModelEnvironment.CellDataSourceHelper;
            _audioPlayer = _viewModelEnvironment.AudioPlayer;
            _cellQuickExportHelper = new CellQuickExportHelper(this, _viewModelEnvironment.GlobalWindowManager, _viewModelEnvironment.SecurityManager, _viewModelEnvironment.Dispatcher);

            // PlaybackManager is read once here and passed in. The JumpToJoystickHandler below is
            // built from this same VCR controls instance.
            CellVcrControlsViewModel = new CellVcrControlsViewModel(PlaybackManager, new CellJoystickKeyboardHelper(this), CollaborationWatcher, _viewModelEnvironment.JumpToPopupViewModel);
            CellVcrControlsViewModel.PropertyChanged += CellVcrControlsViewModel_PropertyChanged;
            JumpToJoystickHandler = new JumpToJoystickHandler(this, CellVcrControlsViewModel);

            SnapshotViewModel = new SnapshotViewModel(_viewModelEnvironment.GlobalWindowManager);
            // The audio protocol is the current site's desired protocol, read once when the cell
            // is built.
            AudioViewModel = new Dranetia.Phoenix.UI.Cell.Audio.AudioViewModel(_audioPlayer, this, _loginManager.ConfigurationModel.CurrentSite.GetDesiredProtocol());
            ZoomMapViewModel = new Dranetia.Phoenix.Common.Ptz.ZoomMapViewModel();
            LinkedPtzHelper = new LinkedPtzHelper(this, _viewModelEnvironment.LinkedPtzManager);

            CellPtzHelper = new CellPtzHelper(this, _viewModelEnvironment);
            CellPtzHelper.PtzStarted += OnPtzStarted;
            CellPtzHelper.PtzStopped += OnPtzStopped;

            // Video stats get their own named new-thread scheduler, while MousePtzManager above is
            // given the UI scheduler.
            var videoStatsScheduler = _viewModelEnvironment.SchedulerFactory.GetNewThreadScheduler("VideoStatsViewModel");
            VideoStatsViewModel = new VideoStatsViewModel(this, videoStatsScheduler, _viewModelEnvironment.ConfigurationProvider, logger);

            // This instance is passed three times, in different argument positions.
            CellContextMenuViewModel = new CellContextMenuViewModel(_sendToHelper, _securityManager, Dispatcher, this, _viewModelEnvironment.GlobalWindowManager,
                                                                    _viewModelEnvironment.WorkspaceManager, CellPlaybackHelper, _viewModelEnvironment.DranetiaToolsManager, this, this);

            _cellBookmarkHelper = new CellBookmarkHelper(_bookmarkManager, this, _modalDialogService, videoCellEnvironment.CustomUiComponent);

            _mousePtzManager.MouseCaptured += MousePtzManager_MouseCaptured;
            _mousePtzManager.MouseReleased += MousePtzManager_MouseReleased;

            InitializeStickyLoadingDisposable();

            Notifications.CollectionChanged += Notifications_CollectionChanged;

            PluginViewModel = _viewModelEnvironment.PluginViewModelFactory.Get(this);
            PluginViewModel.PropertyChanged += ReraisePropertyChanged;

            PixelSearchViewModel = new PixelSearchViewModel(_workspaceManager, this, videoCellEnvironment.GlobalWindowManager);
            PixelSearchViewModel.IsEnabledChanged += PixelSearchViewModel_IsEnabledChanged;

            // These two subscriptions use the environment's messenger, while CellRefreshHelper
            // above is given Messenger.Default.
            _viewModelEnvironment.Messenger.Register<QueryStreamsMessage>(this, QueryStreamsMessageReceived);
            _viewModelEnvironment.Messenger.Register<DataSourceModifiedMessage>(this, DataSourceModifiedMessageReceived);

            // Delayers for stream state (333 ms), aspect ratio (1 s) and timestamp settings (100
            // ms), all with the same flag pair as the loading delayer.
            _streamStateDelayer = _schedulerFactory.GetActionDelayer(TimeSpan.FromMilliseconds(333), false, true);
            _aspectRatioDelayer = _schedulerFactory.GetActionDelayer(TimeSpan.FromSeconds(1), false, true);
            _applyTimestampSettingsDelayer = _schedulerFactory.GetActionDelayer(TimeSpan.FromMilliseconds(100), false, true);

            // Registration happens only after all the helpers and child view models above exist.
            // The returned key is kept in a readonly field.
            _memoryManagerRegistrationKey = _memoryManager.Register(this);

            // Unlike the other delayers, the alarm-status delayer passes true as its first flag.
            _alarmStatusMessageReceivedDelayer = videoCellEnvironment.SchedulerFactory.GetActionDelayer(TimeSpan.FromMilliseconds(500), true, true);

            // Built last, and its only argument is the scheduler factory.
            VideoCellAdvancedAnalyticsHelper = new VideoCellAdvancedAnalyticsHelper(videoCellEnvironment.SchedulerFactory);
        }
    }
}
