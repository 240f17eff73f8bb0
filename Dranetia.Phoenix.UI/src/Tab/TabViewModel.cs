/*
 * A tab view model that owns an observable set of cell view models and keeps tab-wide state in
 * step with them. The constructor takes its services from the tab environment and resolves the tab
 * definition. It then registers messenger handlers, builds the commands, subscribes to throttled
 * on-screen data source streams and starts a digital PTZ timer. Cell collection changes attach or
 * detach per-cell property handlers, which recompute HasPlugin, PluginCount and
 * IsAnyCellSelfDowngraded. Audio, data source and video messages mostly just re-raise HasAudio.
 * Digital PTZ bounds messages for this tab's cells are scaled and forwarded to the remote monitor
 * service, and repeats are skipped.
 */
using System;
using Dranetia.Phoenix.Common.Paging;
using Dranetia.Phoenix.Common.Collections;
using Dranetia.Phoenix.Common.Events;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Components.CustomTabControl;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Alerts.Messages;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Cell.Audio.Messages;
using Dranetia.Phoenix.UI.Cell.Notification;
using Dranetia.Phoenix.UI.FullScreen;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Monitors;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Prime;
using Dranetia.Phoenix.UI.Prime.PluginsList;
using Dranetia.Phoenix.UI.Prime.Salvo.SavedViews;
using Dranetia.Phoenix.UI.Prime.SourceList;
using Dranetia.Phoenix.UI.Tab.CellLayoutTab;
using Dranetia.Phoenix.UI.Tab.CellLayoutTab.Capabilities;
using Dranetia.Phoenix.UI.Tab.CollabTab;
using Dranetia.Phoenix.UI.Tab.Investigation;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Tab.Navigation;
using Dranetia.Phoenix.UI.Tab.SyncPlayback;
using Dranetia.Phoenix.UI.Tucson.Core.Configuration;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Shutdown;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources.Custom;
using Dranetia.Serenity.Resources.Custom.Messages;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.DataTypes.Video;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using GalaSoft.MvvmLight.Threading;
using Dranetia.Phoenix.UI.Cell.Playback;
using Dranetia.Phoenix.UI.Tab.Capabilities;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using Dranetia.Phoenix.UI.Util.DragDrop;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Services.Keyboard;
using Dranetia.Phoenix.UI.Core;
using Dranetia.Phoenix.UI.Core.Commands;

namespace Dranetia.Phoenix.UI.Tab {
    public partial class TabViewModel : TabViewModelBase, IDropTarget, ICellParentTabViewModel, ICustomTabControlViewModel, ITabViewModel {
        #region Fields

        //Max number of OnScreenDataSources tracked by OnScreenDataSourceManager
        private const int MAX_DROPPED_SOURCES = 64;

        /// <summary>
        /// Lock object handed to WPF's EnableCollectionSynchronization for both cell collections,
        /// so bindings can read them from other threads while holding this lock.
        /// </summary>
        private readonly Object _cellViewModelLock = new Object();
        private readonly IShutdownManager _shutdownManager;
        private readonly ICellSwapManager _cellSwapManager;
        private readonly IGlobalWindowManager _globalWindowManager;
        //The monitor manager holds a reference to this TabVM
        private readonly IDisposable _monitorRegistration = Disposable.Empty;
        private readonly ITooltipManager _tooltipManager;
        private readonly ICollabTabManager _collabTabManager;
        private readonly CollabTabChangeProcessor _collabTabChangeProcessor;
        private readonly ISecurityManager _securityManager;
        private readonly IViewModelFactory _viewModelFactory;
        private readonly IPluginFinder _pluginFinder;
        private readonly IMonitorManager _monitorManager;
        private readonly ILoginManager _loginManager;
        private readonly ISendToHelper _sendToHelper;
        private string _customDisplayName;
        private readonly INavigationManager _navigationManager;
        private readonly TabCellNextPreviousHelper _tabCellNextPreviousHelper;
        private CellMaximizedModel _cellMaximizedInfo;
        /// <summary>
        /// Last PTZ bounds message that was successfully sent to the remote monitor; a new message
        /// that Equals it is ignored.
        /// </summary>
        private DigitalPtzBoundsChangedMessage _previousDigitalPtzBoundsChangedMessage;
        private bool _isTabChanging;
        /// <summary>
        /// Part of IsCollabTabUpdateAllowed; while true, the collab PTZ timer keeps re-arming
        /// instead of pushing updates.
        /// </summary>
        private bool _isUnloading;

        /// <summary>
        /// Backing values recomputed by UpdateHasPlugin whenever the cell collection or a cell's
        /// HasPlugin changes.
        /// </summary>
        private bool _hasPlugin;
        private int _pluginCount;
        /// <summary>
        /// True only while the constructor runs; IsCollabTabUpdateAllowed stays false until it is
        /// cleared on the constructor's last line.
        /// </summary>
        private readonly bool _isConstructing;

        private PropertyObserver<ITabDefinitionModel> _tabDefinitionPropertyObserver;
        /// <summary>
        /// Created with a 15-second interval; its tick stops it, so each Start gives one tick that
        /// clears a Saved status.
        /// </summary>
        private DispatcherTimer _saveStatusChangedTimer;
        /// <summary>
        /// One-second timer started in the constructor; its tick decides whether to push the collab
        /// digital PTZ state or wait another second.
        /// </summary>
        private DispatcherTimer _collabTabDigitalPtzUpdateTimer;
        private ISavedViewManager _savedViewManager = null;

        /// <summary>
        /// Holds both throttled on-screen data source subscriptions so they can be disposed
        /// together.
        /// </summary>
        private readonly CompositeDisposable _videoLoadUnloadSubscription = new CompositeDisposable();

        private bool _userCanChangeCells = true;
        /// <summary>
        /// Read-only view over CellViewModelsInternal handed out to consumers; changes are made
        /// only through the internal collection.
        /// </summary>
        private readonly ReadOnlyObservableCollection<CellViewModelBase> _cellViewModels;
        private InvestigationSaveStatus _saveStatus;
        private bool _isDirty;
        private bool _isReadOnly;
        private bool _isNewWindowCheckAutoPtz;
        private CellViewModelBase _selectedViewModel;
        private bool _isAnyCellSelfDowngraded;

        protected ITabLayoutManager LayoutManager { get; }
        protected IWorkspaceManager WorkspaceManager { get; }
        protected IMessenger Messenger { get; }
        protected IPlaybackManagerFactory PlaybackManagerFactory { get; }

        protected bool IgnoreCellSelectedMessages { get; set; }

        /// <summary>
        /// Mutable backing list; its CollectionChanged event drives the per-cell property
        /// subscriptions.
        /// </summary>
        private BatchedObservableCollection<CellViewModelBase> CellViewModelsInternal { get; }

        #endregion Fields

        #region Public Functions

        private ITabDefinitionModel _tabDefinition;

        /// <summary>
        /// Tick handler for the save-status timer; stopping first makes it one-shot, and only Saved
        /// is reset to None while other statuses stay as they are.
        /// </summary>
        private void StartSaveStatusChangedTimer(object sender, EventArgs e) {
            _saveStatusChangedTimer.Stop();

            if (SaveStatus == InvestigationSaveStatus.Saved) {
                SaveStatus = InvestigationSaveStatus.None;
            }
        }

        public event EventHandler<MaximizedCellChangedEventArgs> MaximizedCellChanged;
        public event EventHandler<Common.Events.EventArgs<TabSaveAsWindowViewModel>> TabSaveAs;
        private bool _hasSaveTabPermission = true;
        private bool _hasSaveCollabTabPermission = false;
        /// <summary>
        /// The order matters: _isConstructing is set first and cleared last, and the
        /// collection-changed handler is attached only at the end.
        /// </summary>
        public TabViewModel(ViewModelContext viewModelContext, CellLayoutTab.CellLayoutTabEnvironment tabEnvironment, TabDefinitionModel tabDefinition = null)
            : base(tabEnvironment, viewModelContext) {
            _isConstructing = true;
            // A fresh Guid per instance, so this id names the view model, not the tab definition
            // it shows.
            TabViewModelId = Guid.NewGuid();
            IsFinishedLoading = false;
            _cellSwapManager = tabEnvironment.CellSwapManager;
            _shutdownManager = tabEnvironment.ShutdownManager;
            _pluginFinder = tabEnvironment.PluginFinder;
            _monitorManager = tabEnvironment.MonitorManager;
            _loginManager = tabEnvironment.LoginManager;
            Dispatcher = tabEnvironment.Dispatcher;
            Messenger = tabEnvironment.Messenger;
            WorkspaceManager = tabEnvironment.WorkspaceManager;
            LayoutManager = tabEnvironment.LayoutManager;
            PlaybackManagerFactory = tabEnvironment.PlaybackManagerFactory;
            _globalWindowManager = tabEnvironment.GlobalWindowManager;
            SavedViewManager = tabEnvironment.SavedViewManager;
            _tooltipManager = tabEnvironment.TooltipManager;
            _navigationManager = tabEnvironment.NavigationManager;
            _securityManager = tabEnvironment.SecurityManager;
            _collabTabManager = tabEnvironment.CollabTabManager;
            // The processor gets this view model and the same messenger and dispatcher as the tab.
            _collabTabChangeProcessor = new CollabTabChangeProcessor(this, _collabTabManager, tabEnvironment.Messenger, tabEnvironment.PluginFactory, Dispatcher);
            CellViewModelsInternal = new BatchedObservableCollection<CellViewModelBase>();
            _cellViewModels = new ReadOnlyObservableCollection<CellViewModelBase>(CellViewModelsInternal);
            _viewModelFactory = tabEnvironment.ViewModelFactory;
            _sendToHelper = tabEnvironment.SendToHelper;
           
            // Both the backing collection and its read-only wrapper are registered with the same
            // lock so either can be bound from non-UI threads.
            System.Windows.Data.BindingOperations.EnableCollectionSynchronization(CellViewModelsInternal, _cellViewModelLock);
            System.Windows.Data.BindingOperations.EnableCollectionSynchronization(_cellViewModels, _cellViewModelLock);


            //Initialize Tab Definition
            if (tabDefinition != null) {
                // The definition comes from the explicit argument first, then the "tabDefinition"
                // context parameter, and otherwise is built from the "serTab" parameter.
                TabDefinition = tabDefinition;
            } else if (viewModelContext.IsParamExists("tabDefinition")) {
                TabDefinition = viewModelContext.GetParam<TabDefinitionModel>("tabDefinition");
            } else {
                var serTab = viewModelContext.GetParam<ISerTab>("serTab");
                // The layout is looked up by the serialized tab's current layout id converted to
                // its layout type string.
                var layout = LayoutManager.GetLayout(serTab.CurrentLayoutId.ToLayoutTypeString());

                TabDefinition = new TabDefinitionModel(serTab, layout, WorkspaceManager.CurrentUser, tabEnvironment.SecurityManager,
                    WorkspaceManager,tabEnvironment.KeyboardShortcutManager, _loginManager);
            }

            PropertyChanged += OnPropertyChanged;

            Messenger.Register<CellSelectedMessage>(this, ReceiveCellSelectedMessage);
            Messenger.Register<RequestCellSelectedMessage>(this, ReceiveRequestCellSelectedMessage);

            // Listen for any preference changes that we need to handle
            Messenger.Register<UserPreferenceChangedMessage>(this, ReceiveUserPreferenceChangedMessage);
            Messenger.Register<MonitorCellSelectionChangedMessage>(this, ReceiveMonitorCellSelectionMessage);

            // Only a definition with a non-empty TabID is matched against the workspace's saved
            // definitions.
            if (TabDefinition.TabID != Guid.Empty) {
                TabDefinitionModel savedTab = WorkspaceManager.TabDefinitions.FirstOrDefault(def => def.TabID == this.TabDefinition.TabID);
                // SavedDefinition holds a clone of the matching workspace definition, or null when
                // there is no match or the clone is not a TabDefinitionModel.
                SavedDefinition = savedTab?.Clone() as TabDefinitionModel;
            }

            // Setup Commands
            TabSaveCommand = new RelayCommand(ExecuteTabSaveCommand, CanExecuteTabSaveCommand);
            // Save As is asynchronous, unlike the synchronous Save and Send relay commands.
            TabSaveAsCommand = new AsyncDelegateCommand(ExecuteTabSaveAsCommand, CanExecuteTabSaveAsCommand);
            TabSendCommand = new RelayCommand(ExecuteTabSendCommand);
            ActivateCommand = new KeyBindingCommand(ExecuteActivatePtzCommand);
            ActivateAltCommand = new KeyBindingCommand(ExecuteActivateDigitalPtzCommand);
            HideAssignDialogCommand = new KeyBindingCommand<FrameworkElement>(ExecuteHideCellCallUpDialogCommand);
            EscapeCommand = new KeyBindingCommand<FrameworkElement>(ExecuteToggleNavigationInputMode);
            DisconnectCommand = new KeyBindingCommand(ExecuteDisconnectCommand);
            ToggleSyncPlaybackGroupCommand = new KeyBindingCommand(ExecuteToggleSyncPlaybackGroupCommand);

            //Navigation
            FastReverseCommand = new KeyBindingCommand(ExecuteFastReverseCommand, CanExecuteVcrCommand);
            FastForwardCommand = new KeyBindingCommand(ExecuteFastForwardCommand, CanExecuteVcrCommand);
            PlayPauseCommand = new KeyBindingCommand(ExecutePlayPauseCommand, CanExecuteVcrCommand);
            GoLiveCommand = new KeyBindingCommand(ExecuteGoLiveCommand);
            FrameReverseCommand = new KeyBindingCommand(ExecuteFrameReverseCommand, CanExecuteVcrCommand);
            FrameForwardCommand = new KeyBindingCommand(ExecuteFrameForwardCommand, CanExecuteVcrCommand);
            SkipBackCommand = new KeyBindingCommand(ExecuteSkipBackCommand, CanExecuteVcrCommand);
            NextSourceCommand = new KeyBindingCommand(ExecuteNextSourceCommand);
            PreviousSourceCommand = new KeyBindingCommand(ExecutePreviousSourceCommand);

            ChangeTabModeCommand = new RelayCommand<Type>(ExecuteChangeTabModeCommand);
            RemoveSelfDowngradeCommand = new AsyncOneAtATimeCommand(ExecuteRemoveSelfDowngradeCommand);
            SetAspectRatioCommand = new RelayCommand<VideoAspectRatioMode>(ExecuteSetAspectRationCommand);
            SetThinCellBorderCommand = new RelayCommand<bool>(ExecuteSetThinCellBorderCommand);
            // Listen to messages

            Messenger.Register<LoadPluginMessage>(this, ReceiveLoadPluginMessage);
            Messenger.Register<TabSavedMessage>(this, ReceiveTabSavedMessage);
            // The lambda awaits ReceiveCellCloseMessage, but Register takes an action, so the
            // messenger does not observe the returned task.
            Messenger.Register<CellCloseMessage>(this, async msg => await ReceiveCellCloseMessage(msg));
            Messenger.Register<KeyMappingTriggered>(this, ReceiveKeyMappingTriggered);
            Messenger.Register<ShowCellCallUpDialogMessage>(this, ReceiveShowCellCallUpDialogMessage);

            // Data source online, offline and changed messages only re-raise HasAudio; mute and
            // unmute first check that the cell belongs to this tab.
            Messenger.Register<DataSourceOnlineMessage>(this, DataSourceOnlineMessageReceived);
            Messenger.Register<DataSourceOfflineMessage>(this, DataSourceOfflineMessageReceived);
            Messenger.Register<DataSourceChangedMessage>(this, DataSourceChangedMessageReceived);
            Messenger.Register<MuteMessage>(this, MuteMessageReceived);
            Messenger.Register<UnmuteMessage>(this, UnmuteMessageReceived);
            Messenger.Register<DigitalPtzBoundsChangedMessage>(this, DigitalPtzBoundsChanged);

            // Throttle passes on only the last event after two quiet seconds, so a burst of
            // additions gives one HasAudio notification. With no scheduler argument, OnVideoAdded
            // runs on Rx's default scheduler, not the dispatcher.
            _videoLoadUnloadSubscription.Add(WorkspaceManager.OnScreenDataSourceManager.DataSourcesAddedToScreen
                .Throttle(TimeSpan.FromSeconds(2))
                .Subscribe(OnVideoAdded));

            // Same two-second throttling for removals, feeding OnVideoRemoved.
            _videoLoadUnloadSubscription.Add(WorkspaceManager.OnScreenDataSourceManager.DataSourcesRemovedFromScreen
                .Throttle(TimeSpan.FromSeconds(2))
                .Subscribe(OnVideoRemoved));

            CurrentSyncPlaybackManager = CreateSyncPlaybackManagerInstance();

            // Stays null when the context has no "playbackState" parameter, and
            // InitSyncPlaybackState receives null in that case.
            ISerPlaybackState playbackState = null;
            if (viewModelContext.IsParamExists("playbackState")) {
                playbackState = viewModelContext.GetParam<ISerPlaybackState>("playbackState");
            }
            InitSyncPlaybackState(playbackState);

            // The group-changed handler and the bar visibility adjustment happen only when a sync
            // playback manager was created.
            if (CurrentSyncPlaybackManager != null) {
                CurrentSyncPlaybackManager.SyncPlaybackGroupChanged += CurrentSyncPlaybackManager_SyncPlaybackGroupChanged;

                AdjustSyncPlaybackBarVisibility();
            }

            // The permission check is started without being awaited, so the constructor does not
            // wait for it.
            GetSaveTabPermission().RunAsync();

            _tabCellNextPreviousHelper = new TabCellNextPreviousHelper(this, tabEnvironment.SecurityManager);
            // Configured here but not started.
            _saveStatusChangedTimer = new DispatcherTimer();
            _saveStatusChangedTimer.Tick += StartSaveStatusChangedTimer;
            _saveStatusChangedTimer.Interval = TimeSpan.FromSeconds(15);

            _collabTabDigitalPtzUpdateTimer = new DispatcherTimer();
            _collabTabDigitalPtzUpdateTimer.Tick += StartCollabTabDigitalPtzUpdateTimer;
            _collabTabDigitalPtzUpdateTimer.Interval = TimeSpan.FromSeconds(1);
            // Started at once, so the first collab PTZ check comes about one second after
            // construction.
            _collabTabDigitalPtzUpdateTimer.Start();

            // Replaces the Disposable.Empty default with the monitor manager's registration token.
            _monitorRegistration = _monitorManager.Register();

            // Attached last; from here on each added, removed or replaced cell has its
            // property-changed subscription kept in step.
            CellViewModelsInternal.CollectionChanged += CellViewModelsInternal_CollectionChanged;
            // From here on, IsCollabTabUpdateAllowed can become true if the definition is
            // collaborative.
            _isConstructing = false;
        }

        /// <summary>
        /// Builds the cell-layout capability set around this view model.
        /// </summary>
        protected override TabCapabilities InitializeCapabilities() {
            return new CellLayoutTabCapabilities(this);
        }
        /// <summary>
        /// Hands the exception to the selected cell to show as a notification; with no selected
        /// cell nothing happens.
        /// </summary>
        public override void DisplayCellOperationException(Exception ex) {
            var cell = GetSelectedCellViewModel();
            cell?.ExceptionCellNotificationConverter(ex);
        }

        /// <summary>
        /// UpdateHasPlugin runs for every change. Add and Remove attach or detach handlers, and
        /// Replace detaches the old items before attaching the new ones.
        /// </summary>
        private void CellViewModelsInternal_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            UpdateHasPlugin();
            if (e.Action == NotifyCollectionChangedAction.Add) {
                AddPropertyChanged(e.NewItems);
            } else if (e.Action == NotifyCollectionChangedAction.Remove) {
                RemovePropertyChanged(e.OldItems);
            } else if (e.Action == NotifyCollectionChangedAction.Replace) {
                RemovePropertyChanged(e.OldItems);
                AddPropertyChanged(e.NewItems);
            }
        }

        private void AddPropertyChanged(System.Collections.IList cellViewModels) {
            foreach (CellViewModelBase item in cellViewModels) {
                item.PropertyChanged += CellViewModel_PropertyChanged;
            }
        }

        private void RemovePropertyChanged(System.Collections.IList cellViewModels) {
            foreach (CellViewModelBase item in cellViewModels) {
                item.PropertyChanged -= CellViewModel_PropertyChanged;
            }
        }

        /// <summary>
        /// Only cells implementing ICanShutdown are counted; "== true" turns a null collection into
        /// false. For example, with three such cells where two report HasPlugin, HasPlugin is true
        /// and PluginCount is 2.
        /// </summary>
        private void UpdateHasPlugin() {
            HasPlugin = CellViewModels?.OfType<ICanShutdown>().Any(p => p.HasPlugin) == true;
            PluginCount = CellViewModels?.OfType<ICanShutdown>().Where(p => p.HasPlugin).Count() ?? 0;
        }


        /// <summary>
        /// Routes on the changed property's name: plugin state, parent assignment, self-downgrade,
        /// and input or selection-related properties each take a different path.
        /// </summary>
        private void CellViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName.Equals("HasPlugin")) {
                UpdateHasPlugin();
            } else if (e.PropertyName.Equals("ParentTabViewModel")) {
                // log if someone else is trying to set the parent tab
                if (!(sender is CellViewModelBase))
                    Log.Info($"Cells parent was set by {sender.GetType()}. Has plugin in tab may not be correct.");
            }else if(e.PropertyName.Equals("IsSelfDowngraded")) {
                // Recomputed over every video cell rather than taken from the sender, so one cell
                // clearing its flag leaves this true while another cell is still downgraded.
                IsAnyCellSelfDowngraded = CellViewModels.OfType<VideoCellViewModelBase>().Any(p => p.IsSelfDowngraded);
            } else {
                if (sender is CellViewModelBase) {
                    // These properties affect what the selected cell accepts as input, so a change
                    // on the selected cell is broadcast.
                    if (e.PropertyName.Equals("LastInputMode") || e.PropertyName.Equals("IsSelected") ||
                        e.PropertyName.Equals("IsCellCallUpDialogVisible") ||
                        e.PropertyName.Equals("IsCellCallUpMonitorSelected") || e.PropertyName.Equals("Status")) {
                        // Only the selected cell triggers the message; the message carries no
                        // data, so receivers must query the current selection themselves.
                        if ((sender as CellViewModelBase)?.IsSelected == true) {
                            Messenger.Send(new SelectedCellInputModeChangedMessage());
                        }
                    }
                }
            }
        }



        #endregion Public Functions

        public IDispatcher Dispatcher { get; }

        #region Collab Tab

        /// <summary>
        /// Collab updates require a collaborative definition, a finished constructor and a tab that
        /// is not unloading.
        /// </summary>
        private bool IsCollabTabUpdateAllowed => TabDefinition?.IsCollaborative == true && !_isConstructing && !_isUnloading;

        /// <summary>
        /// Updates collab tab with the cell's digital PTZ state at regular intervals.
        /// </summary>
        private void StartCollabTabDigitalPtzUpdateTimer(object sender, EventArgs e)
        {
            // Stopping first prevents overlapping ticks; in this handler the timer is restarted
            // only on the not-allowed path.
            _collabTabDigitalPtzUpdateTimer.Stop();

            if (IsCollabTabUpdateAllowed)
            {
                // The update runs on a thread-pool thread, and the returned task is not awaited.
                Task.Run(() => UpdateCollabTabDigitalPtzState());
            }
            else
            {
                // Not allowed yet, so the check is tried again after another one-second interval.
                _collabTabDigitalPtzUpdateTimer.Start();
            }
        }
        #endregion

        /// <summary>
        /// Raises HasAudio only when the unmuted cell's id matches one of this tab's cells; a null
        /// collection counts as no match.
        /// </summary>
        private void UnmuteMessageReceived(UnmuteMessage obj) {
            // Check to see if the cell is within this tab
            if (CellViewModels?.Any(c => c.CellInfo.Id == obj.CellId) == true) {
                this.NotifyPropertyChanged(() => HasAudio);
            }
        }

        /// <summary>
        /// Async void messenger handler: it filters to this tab's cells on a numbered monitor,
        /// scales the bounds and awaits the remote update.
        /// </summary>
        private async void DigitalPtzBoundsChanged(DigitalPtzBoundsChangedMessage digitalPtzBoundsChangedMessage) {
            // A null message or one equal to the last successfully sent message is ignored.
            if (digitalPtzBoundsChangedMessage == null || digitalPtzBoundsChangedMessage.Equals(_previousDigitalPtzBoundsChangedMessage))
                return;

            // Check to see if the cell is within this tab
            if (CellViewModels != null) {
                var cellViewModel = CellViewModels.FirstOrDefault(c => c.CellInfo.Id == digitalPtzBoundsChangedMessage.CellId);
                if (cellViewModel != null) {
                    // Only a tab with a monitor configuration that has a monitor number forwards
                    // PTZ state; otherwise the message is dropped and not recorded.
                    var monitorConfig = _monitorManager.LocalMonitorService.GetMonitorConfigForTabViewModel(this);
                    if (monitorConfig != null && monitorConfig.MonitorNumber != null) {
                        int? cropLeft = null;
                        int? cropTop = null;
                        int? zoomLevel = null;
                        double? cropHeight = null;
                        double? cropWidth = null;

                        if (digitalPtzBoundsChangedMessage.CropBounds != null) {
                            // X and Y are scaled by 100000 and truncated to int, so X 0.25 becomes
                            // 25000 and 0.123456789 becomes 12345; width and height are passed as
                            // unscaled doubles.
                            cropLeft = (int)(digitalPtzBoundsChangedMessage.CropBounds.Value.X * 100000);
                            cropTop = (int)(digitalPtzBoundsChangedMessage.CropBounds.Value.Y * 100000);
                            cropHeight = digitalPtzBoundsChangedMessage.CropBounds.Value.Height;
                            cropWidth = digitalPtzBoundsChangedMessage.CropBounds.Value.Width;
                        }

                        if (digitalPtzBoundsChangedMessage.ZoomLevel != null) {
                            // Zoom uses the same scaling, so a zoom level of 1.5 is sent as
                            // 150000; all values stay null when the message has none.
                            zoomLevel = (int)(digitalPtzBoundsChangedMessage.ZoomLevel.Value * 100000);
                        }

                        try {
                            // The remote service takes a one-based cell number, so the cell at
                            // Index 0 is sent as cell 1.
                            await _monitorManager.RemoteMonitorService.UpdateCellPtzProperties(monitorConfig.MonitorNumber.Value, (int)cellViewModel.CellDefinition.Index + 1, cropLeft, cropTop, zoomLevel, cropWidth, cropHeight);
                        } catch (Exception ex) {
                            // On failure the message is logged and not recorded, so the same
                            // bounds are sent again when they next arrive.
                            Log.Info($"Failed to update cell PTZ properties on remote monitor: {ex}");
                            return;
                        }

                        // Recorded only after a successful remote update.
                        _previousDigitalPtzBoundsChangedMessage = digitalPtzBoundsChangedMessage;
                    }
                }
            }
        }

        /// <summary>
        /// Same ownership check as the unmute handler before re-raising HasAudio.
        /// </summary>
        private void MuteMessageReceived(MuteMessage obj) {
            // Check to see if the cell is within this tab
            if (CellViewModels?.Any(c => c.CellInfo.Id == obj.CellId) == true) {
                this.NotifyPropertyChanged(() => HasAudio);
            }
        }

        /// <summary>
        /// Re-raises HasAudio for any data source change, without checking whether the source is in
        /// this tab.
        /// </summary>
        private void DataSourceChangedMessageReceived(DataSourceChangedMessage obj) {
            this.NotifyPropertyChanged(() => HasAudio);
        }

        private void DataSourceOfflineMessageReceived(DataSourceOfflineMessage obj) {
            this.NotifyPropertyChanged(() => HasAudio);
        }

        private void DataSourceOnlineMessageReceived(DataSourceOnlineMessage obj) {
            this.NotifyPropertyChanged(() => HasAudio);
        }

        /// <summary>
        /// The throttled removal stream delivers only the last removed source in a burst; the
        /// argument is not used.
        /// </summary>
        private void OnVideoRemoved(OnScreenDataSource dataSourceRemoved) {
            this.NotifyPropertyChanged(() => HasAudio);
        }

        /// <summary>
        /// Like the removal handler, this receives only the last source added in a burst and
        /// ignores it.
        /// </summary>
        private void OnVideoAdded(OnScreenDataSource dataSourceAdded) {
            this.NotifyPropertyChanged(() => HasAudio);
        }
    }
}
