/*
 * Backs an information panel for one data source, filling its statuses, tags, system name, viewing
 * users, data storages, linked data sources and an optional thumbnail. The constructor builds the
 * commands, subscribes to streaming messages keyed by the source ID and, when autoLoadData is set,
 * starts every load without awaiting them. Setting IsOpen drives the live part: opening subscribes
 * to event messages and restarts refresh timers that earlier loads asked for, while closing stops
 * both timers and unsubscribes. Incoming messages are kept in a single slot, debounced by an
 * action delayer and handled one at a time by ProcessQueue, which refreshes the embedded device
 * and rebuilds the statuses. Cleanup tears all of this down.
 */
namespace Dranetia.Phoenix.UI.Prime.SourceList
{
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Messaging;
    using Dranetia.Phoenix.Common.Collections;
    using Dranetia.Phoenix.Common.Commands;
    using Dranetia.Phoenix.Common.Components.TagSelector;
    using Dranetia.Phoenix.Common.Extensions;
    using Dranetia.Phoenix.Common.Logging;
    using Dranetia.Phoenix.Common.Model;
    using Dranetia.Phoenix.Common.Resources;
    using Dranetia.Phoenix.Common.Threading;
    using Dranetia.Phoenix.Interfaces.Devices;
    using Dranetia.Phoenix.Interfaces.Tooltip;
    using Dranetia.Phoenix.Shared.Extensions;
    using Dranetia.Phoenix.Shared.Util;
    using Dranetia.Phoenix.UI.Alerts;
    using Dranetia.Phoenix.UI.Cell.Ptz.LinkedPtz;
    using Dranetia.Phoenix.UI.Login;
    using Dranetia.Phoenix.UI.Prime.User;
    using Dranetia.Phoenix.UI.Tags;
    using Dranetia.Phoenix.UI.Util;
    using Dranetia.Phoenix.UI.Util.Workspace;
    using Dranetia.Phoenix.UI.ViewModel;
    using Dranetia.Serenity.Exceptions;
    using Dranetia.Serenity.Interfaces;
    using PluginHostInterfaces;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Timers;
    using Timer = System.Timers.Timer;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;

    public class DataSourceInfoViewModel : SeViewModelBase
    {
        private string _errorMessage;
        private BitmapSource _thumbnail;
        private bool _loadingThumbnail;
        private bool _open;
        private bool _isLoadingUsersViewing;
        private bool _isLoadingLinkedDataSources;
        private bool _thumbnailVisible;
        private bool _multipleUsersViewing;
        /// <summary>
        /// Created from the dispatcher in the constructor and exposed through Tags, Statuses and
        /// DataStorages as plain ObservableCollection.
        /// </summary>
        private readonly SynchronizedObservableCollection<TagModel> _tags;
        private readonly SynchronizedObservableCollection<DataSourceInfoStatusModel> _statuses;
        private readonly SynchronizedObservableCollection<DataStorageModel> _dataStorages;
        /// <summary>
        /// Both timers are one-shot (AutoReset false) and are rebuilt by StartRefreshTimer for each
        /// cycle; null means no refresh is scheduled.
        /// </summary>
        private Timer _thumbnailRefreshTimer;
        private Timer _sessionsRefreshTimer;
        /// <summary>
        /// Delay before the next snapshot after a successful thumbnail load; the users-viewing
        /// refresh waits 15 seconds.
        /// </summary>
        private static readonly TimeSpan THUMBNAIL_REFRESH_INTERVAL = TimeSpan.FromSeconds(2);
        private static readonly TimeSpan USERS_VIEWING_REFRESH_INTERVAL = TimeSpan.FromSeconds(15);
        private readonly bool _hideThumbnail;
        private readonly ILoginManager _loginManager;

        private readonly ISecurityManager _securityManager;

        private readonly IDispatcher _dispatcher;
        private IReadOnlyCollection<UserModel> _usersViewing;
        /// <summary>
        /// Set by LoadThumbnail and LoadUsersViewing so that IsOpenChanged resumes their timer
        /// chains when the panel is reopened; cleared when the source gives no snapshot or no
        /// multiview.
        /// </summary>
        private bool _restartThumbnailRefreshTimerOnOpen;
        private bool _restartUsersViewingRefreshTimerOnOpen;
        private readonly IDranetiaToolsManager _dranetiaToolsManager;
        private readonly ILinkedPtzManager _linkedPtzManager;
        private readonly LaunchAssociatedVideoHelper _launchAssociatedVideoHelper;
        private readonly IActionDelayer _refreshFromEventDelayer;
        private bool _isLoadingStatuses;
        /// <summary>
        /// Single-slot queue guarded by _processingQueueLock: a newer message overwrites an older
        /// one, so a burst of five messages leads to one refresh, plus at most one more for
        /// anything arriving while that refresh runs.
        /// </summary>
        private object _queuedItem;
        private readonly object _processingQueueLock = new object();
        private bool _isProcessingQueuedEvent;
        /// <summary>
        /// Keeps IsOpenChanged from subscribing to EventReceivedMessage more than once.
        /// </summary>
        private bool _eventHandlersRegistered;
        /// <summary>
        /// Null means the PTZ lock state is unknown or not queried, and no PTZ row is shown.
        /// </summary>
        private bool? _isPtzLocked;
        /// <summary>
        /// On-screen state as last read by LoadStatuses; streaming messages that match it are
        /// ignored.
        /// </summary>
        private bool _isStreaming;
        private IList<DataSourceModel> _linkedDataSources;
        private string _systemName;
        private string _cameraFromAggregatedSiteTooltipText;

        public DataSourceInfoViewModel(
            ISerDataSource dataSource,
            IWorkspaceManager workspaceManager,
            ILoginManager loginManager,
            IDispatcher dispatcher,
            ISecurityManager securityManager,
            IDranetiaToolsManager dranetiaToolsManager,
            ISchedulerFactory schedulerFactory,
            IMessenger messenger,
            ILinkedPtzManager linkedPtzManager,
            LaunchAssociatedVideoHelper launchAssociatedVideoHelper,
            bool autoLoadData = true,
            bool hideThumbnail = false)
        {
            _tags = SynchronizedObservableCollection<TagModel>.Create(dispatcher);
            _statuses = SynchronizedObservableCollection<DataSourceInfoStatusModel>.Create(dispatcher);
            _dataStorages = SynchronizedObservableCollection<DataStorageModel>.Create(dispatcher);
            this.DataSource = dataSource;
            _hideThumbnail = hideThumbnail;
            this.WorkspaceManager = workspaceManager;
            this._loginManager = loginManager;
            this._dispatcher = dispatcher;
            this._securityManager = securityManager;
            this._dranetiaToolsManager = dranetiaToolsManager;
            this._linkedPtzManager = linkedPtzManager;
            this._launchAssociatedVideoHelper = launchAssociatedVideoHelper;
            // This model is what the linked PTZ manager is queried with in LoadLinkedDataSources.
            this.DataSourceModel = new IxmeriaDataSourceModel(this.DataSource);
            this.ErrorMessage = null;
            this.LaunchDataSourceCommand = new RelayCommand(
                this.ExecuteLaunchDataSourceCommand,
                this.CanExecuteLaunchDataSourceCommand);
            this.OnboardCameraStorageCommand = new RelayCommand<object>(
                this.ExecuteOnboardCameraStorageCommand);

            OpenDranetiaToolsCommand = new AsyncDelegateCommand(
                this.ExecuteOpenDranetiaToolsCommand,
                this.CanExecuteOpenDranetiaToolsCommand);

            OpenLinkedDataSourcesCommand = new RelayCommand(
                this.ExecuteOpenLinkedDataSourcesCommand,
                this.CanExecuteOpenLinkedDataSourcesCommand);

            // Debounces event-driven refreshes by 500 ms; the delayed action only starts
            // ProcessQueue, which takes the queued message.
            _refreshFromEventDelayer = schedulerFactory.GetActionDelayer(TimeSpan.FromMilliseconds(500), true, true);
            SetAggregatedSiteTooltipText();

            // The ID is passed as the messenger token, so only streaming messages sent with this
            // source's ID reach the handler.
            messenger.Register<DataSourceIsStreamingMessage>(this, DataSource.ID, DataSourceIsStreamingMessageReceived);

            // The loads run concurrently and are not awaited; each fills its own property or
            // collection when it completes.
            if (autoLoadData)
            {
                this.LoadStatuses().RunAsync();
                this.LoadTags().RunAsync();
                this.LoadSystemName().RunAsync();
                this.LoadUsersViewing().RunAsync();
                this.LoadDataStoragesDetail().RunAsync();
                this.LoadLinkedDataSources().RunAsync();
                // The thumbnail is shown only when the constructor did not hide it, user
                // preferences exist and enable thumbnails, and the source is live and supports
                // snapshots.
                this.ThumbnailVisible = !_hideThumbnail &&
                                        workspaceManager.UserPreferences != null &&
                                        workspaceManager.UserPreferences.ShowThumbnailsInInfoPanels &&
                                        DataSource.Live &&
                                        DataSource.CanSnapShot();

                if (this.ThumbnailVisible)
                {
                    this.LoadThumbnail().RunAsync();
                }
            }
        }

        public RelayCommand LaunchDataSourceCommand { get; private set; }

        public RelayCommand<object> OnboardCameraStorageCommand { get; private set; }

        public AsyncDelegateCommand OpenDranetiaToolsCommand { get; }

        /// <summary>
        /// Gets the command to open the list of linked data sources.
        /// </summary>
        public RelayCommand OpenLinkedDataSourcesCommand { get; private set; }

        /// <summary>
        /// Set in ProcessQueue's finally block to the message just handled, whether or not the
        /// refresh succeeded.
        /// </summary>
        internal object LastProcessedItem { get; private set; }

        public ISerDataSource DataSource { get;  }

        public IxmeriaDataSourceModel DataSourceModel { get; }

        public string ErrorMessage
        {
            get { return this._errorMessage; }
            set
            {
                this._errorMessage = value;
                this.NotifyPropertyChanged("ErrorMessage");
            }
        }

        public BitmapSource Thumbnail
        {
            get { return this._thumbnail; }
            set
            {
                this._thumbnail = value;
                this.NotifyPropertyChanged("Thumbnail");
            }
        }

        public bool LoadingThumbnail
        {
            get { return this._loadingThumbnail; }
            set { this.Set(ref _loadingThumbnail, value); }
        }

        public bool ThumbnailVisible
        {
            set
            {
                this._thumbnailVisible = value;
                this.NotifyPropertyChanged("ThumbnailVisible");
            }
            get { return this._thumbnailVisible; }
        }
        
        public IWorkspaceManager WorkspaceManager { get; }

        public ObservableCollection<TagModel> Tags
        {
            get { return _tags; }
        }

        public ObservableCollection<DataSourceInfoStatusModel> Statuses
        {
            get { return _statuses; }
        }

        public ObservableCollection<DataStorageModel> DataStorages
        {
            get { return _dataStorages; }
        }

        public IReadOnlyCollection<UserModel> UsersViewing
        {
            get { return _usersViewing; }
            set { this.Set(ref _usersViewing, value); }
        }

        public bool MultipleUsersViewing
        {
            get { return _multipleUsersViewing; }
            set
            {
                _multipleUsersViewing = value;
                this.NotifyPropertyChanged("MultipleUsersViewing");
            }
        }

        /// <summary>
        /// Acts only on a real change, and runs IsOpenChanged before the notification, so timers
        /// and subscriptions are already updated when bindings see the new value.
        /// </summary>
        public bool IsOpen
        {
            get { return this._open; }
            set
            {
                if (this._open != value)
                {
                    this._open = value;
                    this.IsOpenChanged();
                    this.NotifyPropertyChanged("IsOpen");
                }
            }
        }

        public string SystemName
        {
            get { return this._systemName; }
            set
            {
                this.Set(ref _systemName, value);
            }
        }

        /// <summary>
        /// Only aggregated sources get a tooltip; otherwise the text stays null. A missing member
        /// falls back to an empty name in the formatted string.
        /// </summary>
        private void SetAggregatedSiteTooltipText()
        {
            if (DataSource != null && DataSource.IsAggregated)
            {
                string userName = DataSource?.Member?.Name ?? string.Empty;
                CameraFromAggregatedSiteTooltipText = string.Format(
                    PhoenixStrings.CameraFromAggregatedSiteTooltip,
                    userName);
            }
        }

        public string CameraFromAggregatedSiteTooltipText
        {
            get
            {
                return this._cameraFromAggregatedSiteTooltipText;
            }

            set
            {
                this.Set(
                    ref _cameraFromAggregatedSiteTooltipText,
                    value);
            }
        }

        /// <summary>
        /// True while no storage has been added; LoadDataStoragesDetail raises the change
        /// notification each time it adds one.
        /// </summary>
        public bool IsNoRecorderWarningVisible
        {
            get
            {
                if (this._dataStorages.Any())
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// On open, _open is already true, so the StartRefreshTimer calls made here pass their
        /// IsOpen check. On close, both timers are disposed and every Messenger.Default
        /// registration for this instance is removed, while the restart flags are kept so the next
        /// open resumes the same refreshes.
        /// </summary>
        private void IsOpenChanged()
        {
            if (this.IsOpen)
            {
                if (_restartThumbnailRefreshTimerOnOpen)
                {
                    this.ScheduleThumbnailRefresh();
                }

                if (_restartUsersViewingRefreshTimerOnOpen)
                {
                    this.ScheduleUsersViewingRefresh();
                }

                if (!_eventHandlersRegistered)
                {
                    Messenger.Default.Register<EventReceivedMessage>(this, ReceivedEventReceivedMessage);
                    _eventHandlersRegistered = true;
                }
            }
            else
            {
                this.StopRefreshTimer(ref _thumbnailRefreshTimer);
                this.StopRefreshTimer(ref _sessionsRefreshTimer);

                Messenger.Default.Unregister(this);
                _eventHandlersRegistered = false;
            }
        }

        /// <summary>
        /// Called when a message is received indicating that the associated
        /// <see cref="ISerDataSource"/> streaming status has changed.
        /// </summary>
        /// <param name="msg">The message to process.</param>
        private void DataSourceIsStreamingMessageReceived(DataSourceIsStreamingMessage msg)
        {
            // Only a change from the on-screen state recorded by the last LoadStatuses triggers a
            // refresh.
            if (this._isStreaming != msg.IsStreaming)
            {
                this.CommonMessageReceived(msg);
            }
        }

        internal void ReceivedEventReceivedMessage(EventReceivedMessage msg)
        {
            this.CommonMessageReceived(msg);
        }

        /// <summary>
        /// Messages arriving while the panel is closed are dropped; otherwise the message replaces
        /// any queued one and the delayer is armed again, so a steady stream of messages inside 500
        /// ms leads to a single ProcessQueue run.
        /// </summary>
        private void CommonMessageReceived(MessageBase msg)
        {
            if (!this.IsOpen)
            {
                return;
            }

            this.SetQueuedItem(msg);
            this._refreshFromEventDelayer.Execute(() =>
            {
                this.ProcessQueue().RunAsync();
            });
        }

        private void SetQueuedItem(object item)
        {
            lock (this._processingQueueLock)
            {
                this._queuedItem = item;
            }
        }

        /// <summary>
        /// Returns the message it handled, or null when another run is already busy or nothing is
        /// queued. The check, the take and the busy flag are set under one lock, so two runs
        /// triggered together cannot both take the same message.
        /// </summary>
        private async Task<object> ProcessQueue()
        {
            object itemToProcess;
            lock (this._processingQueueLock)
            {
                if (this._isProcessingQueuedEvent)
                {
                    return null;
                }

                itemToProcess = Interlocked.Exchange(ref this._queuedItem, null);
                if (itemToProcess == null)
                {
                    return null;
                }

                this._isProcessingQueuedEvent = true;
            }

            try
            {
                // The device is refreshed first so that HandleDeviceStatus, called from
                // LoadStatuses, reads the updated device status.
                await this.DataSource.RefreshEmbeddedDevice();
                await this.LoadStatuses();
                
                if (itemToProcess is EventReceivedMessage eventReceivedMessage)
                {
                    // The message is marked handled only when both refresh steps succeed.
                    eventReceivedMessage.IsHandled = true;
                }
            }
            catch (AggregateException ae)
            {
                Log.Info("Call to update device failed.");
                // Returning true for every inner exception marks them all handled, so Handle
                // rethrows nothing.
                ae.Handle(ex =>
                {
                    Log.InfoException(ex);
                    return true;
                });
            }
            catch (Exception ex)
            {
                Log.InfoException(ex);
            }
            finally
            {
                // A message that arrived while this run was busy was turned away by its own
                // ProcessQueue call. Reading the slot here catches it: with A processing and B
                // queued, the finally block sees B and starts another run at once instead of
                // waiting for the delayer.
                object queue;
                lock (this._processingQueueLock)
                {
                    this._isProcessingQueuedEvent = false;
                    queue = this._queuedItem;
                    LastProcessedItem = itemToProcess;
                }

                if (queue != null)
                {
                    this.ProcessQueue().RunAsync();
                }
            }

            return itemToProcess;
        }

        /// <summary>
        /// Stops timers and subscriptions directly, then sets IsOpen to false, which repeats the
        /// same stops only if the panel was open. Clearing the queued item means a ProcessQueue
        /// that still starts finds nothing to do.
        /// </summary>
        public override void Cleanup()
        {
            Messenger.Default.Unregister(this);
            this.StopRefreshTimer(ref this._thumbnailRefreshTimer);
            this.StopRefreshTimer(ref this._sessionsRefreshTimer);

            this.IsOpen = false;
            this.Statuses.Clear();
            this.Tags.Clear();
            this.DataStorages.Clear();
            this.UsersViewing = null;
            this.Thumbnail = null;
            this.SetQueuedItem(null);
            this._refreshFromEventDelayer.Stop();

            base.Cleanup();
        }

        /// <summary>
        /// A plain flag, not a lock, guards against overlapping runs; a call made while another is
        /// loading returns at once without waiting. Rows are rebuilt in order: Online, OnScreen,
        /// Recording, PTZ locked, then one row per device status.
        /// </summary>
        public async Task LoadStatuses()
        {
            if (this._isLoadingStatuses)
            {
                return;
            }

            this._isLoadingStatuses = true;
            try
            {
                this._isStreaming = this.WorkspaceManager.OnScreenDataSourceManager.IsDataSourceOnScreen(this.DataSource.ID);
                this.Statuses.Clear();
                // The state is compared with "Online" ignoring case, so "ONLINE" counts as online
                // and any other value counts as offline.
                this.Statuses.Add(
                        new DataSourceInfoStatusModel(PhoenixStrings.OnlineLabel,
                            string.Compare(this.DataSource.State, "Online", true) == 0 ? ToolTipCameraStatus.Online : ToolTipCameraStatus.Offline));
                this.Statuses.Add(new DataSourceInfoStatusModel(PhoenixStrings.OnScreenLabel, this._isStreaming ? ToolTipCameraStatus.Online : ToolTipCameraStatus.Offline));
                this.Statuses.Add(new DataSourceInfoStatusModel(PhoenixStrings.RecordingLabel, this.DataSource.Recording ? ToolTipCameraStatus.Online : ToolTipCameraStatus.Offline));

                // The PTZ row is first added from the previously known value, then replaced only
                // if the server answer differs. For example, previous null and answer true: no row
                // is added at first, nothing is removed, and a row is added. Previous true and
                // answer null: the row is removed and none is added.
                var previousIsPtzLocked = this._isPtzLocked;
                var ptzStatusModel = this.AddPtzLockedStatus();

                this._isPtzLocked = await this.GetPtzLockedStatus();
                if (this._isPtzLocked != previousIsPtzLocked)
                {
                    if (ptzStatusModel != null)
                    {
                        this.Statuses.Remove(ptzStatusModel);
                    }

                    ptzStatusModel = this.AddPtzLockedStatus();
                }

                this.HandleDeviceStatus();
            }
            finally
            {
                this._isLoadingStatuses = false;
            }
        }

        /// <summary>
        /// Adds nothing and returns null when the lock state is unknown; the caller keeps the
        /// return value so it can remove the row later.
        /// </summary>
        private DataSourceInfoStatusModel AddPtzLockedStatus()
        {
            DataSourceInfoStatusModel statusModel = null;
            if (this._isPtzLocked.HasValue)
            {
                statusModel = new DataSourceInfoStatusModel(PhoenixStrings.PtzLockedLabel, this._isPtzLocked.Value ? ToolTipCameraStatus.Online : ToolTipCameraStatus.Offline);
                this.Statuses.Add(statusModel);
            }

            return statusModel;
        }

        /// <summary>
        /// Queries the server only for device types other than RMS, VX and Arc. Returns null for
        /// those types, when no controller comes back, and for the three caught exception types,
        /// which are logged at debug level; other exceptions reach LoadStatuses.
        /// </summary>
        private async Task<bool?> GetPtzLockedStatus()
        {
            try
            {
                if (DataSource.DeviceInfo.DeviceType != StreamingDeviceType.RMS &&
                    DataSource.DeviceInfo.DeviceType != StreamingDeviceType.VX &&
                    DataSource.DeviceInfo.DeviceType != StreamingDeviceType.Arc)
                {
                    var ptzController = await this.DataSource.GetPtzControllerFromServer();
                    if (ptzController != null)
                    {
                        return ptzController.Locked;
                    }
                }
            }
            catch (SerenityException se)
            {
                Log.DebugException(se);
            }
            catch (HttpRequestException hre)
            {
                Log.DebugException(hre);
            }
            catch (TaskCanceledException tce)
            {
                Log.DebugException(tce);
            }

            return null;
        }

        /// <summary>
        /// Leaves the status list as it is when the source, its embedded device or the device
        /// status list is missing.
        /// </summary>
        private void HandleDeviceStatus()
        {
            if (this.DataSource == null ||
                this.DataSource.EmbeddedDevice == null ||
                this.DataSource.EmbeddedDevice.Status == null)
            {
                return;
            }

            // If the device is currently starting then the device will not have the correct values yet so we want to ignore it
            if (this.DataSource.EmbeddedDevice.Status.Contains(DeviceStatus.Initializing))
            {
                return;
            }

            // Appends one row per device status after the fixed rows built by LoadStatuses.
            foreach (var status in this.DataSource.EmbeddedDevice.Status)
            {
                this.Statuses.Add(new DataSourceInfoStatusModel(status.GetUserFriendlyName(), status == DeviceStatus.Initializing ? ToolTipCameraStatus.Error : ToolTipCameraStatus.Warning));
            }
        }

        /// <summary>
        /// Clears first and treats a null result as no tags. A placeholder entry holding the
        /// empty-list text is added when none come back, so Tags is never empty once this
        /// completes.
        /// </summary>
        public async Task LoadTags()
        {
            this.Tags.Clear();
            var tags = await this.DataSource.GetTags();
            if (tags != null)
            {
                foreach (var tag in tags)
                {
                    this.Tags.Add(new IXMERIATagModel(tag));
                }
            }

            if (this.Tags.Count == 0)
            {
                this.Tags.Add(new IXMERIATagModel { Name = PhoenixStrings.EmptyTagList, IsOwnedByAnotherUser = false });
            }
        }

        /// <summary>
        /// An inconsistent ID hides the thumbnail without setting the restart flag, so reopening
        /// does not restart refreshes. For a live source that supports snapshots, each successful
        /// load schedules the next one through the timer, forming a chain that repeats every two
        /// seconds while the panel is open.
        /// </summary>
        public async Task LoadThumbnail()
        {
            if (this.DataSource.IdInconsistent)
            {
                this.ThumbnailVisible = false;
                return;
            }

            this._restartThumbnailRefreshTimerOnOpen = true;

            // The loading indicator appears only for the first image; later refreshes keep showing
            // the previous one.
            if (this.Thumbnail == null)
            {
                this.LoadingThumbnail = true;
            }

            try
            {
                if (this.DataSource.Live && this.DataSource.CanSnapShot())
                {
                    // The cached snapshot is shown right away while the new one is requested.
                    if (this.DataSource.LastSnapShot != null)
                    {
                        this.Thumbnail = this.DataSource.LastSnapShot;
                    }

                    this.Thumbnail = await this.DataSource.SnapShot(150);
                    
                    if (this.Thumbnail == null)
                    {
                        this.ThumbnailVisible = false;

                        // This will prevent the refresh of the thumbnail each refresh rate time.
                        this._restartThumbnailRefreshTimerOnOpen = false;
                        return;
                    }

                    this.ScheduleThumbnailRefresh();
                }
            }
            finally
            {
                // A frozen WPF bitmap can be read from any thread. Freezing happens on every exit
                // path, including after an exception.
                if (this.Thumbnail != null && !this.Thumbnail.IsFrozen && this.Thumbnail.CanFreeze)
                {
                    this.Thumbnail.Freeze();
                }

                this.LoadingThumbnail = false;
            }
        }

        /// <summary>
        /// Prefers the cached member's name, then a fetched member's name. Without a member, the
        /// source's own system name is used only when multiple sites are configured; otherwise the
        /// name is cleared.
        /// </summary>
        public async Task LoadSystemName()
        {
            if (this.DataSource.Member != null)
            {
                SystemName = this.DataSource.Member.Name;
            }
            else
            {
                var member = await DataSource.GetMember();
                if (member != null)
                {
                    SystemName = member.Name;
                }
                else
                {
                    if (_loginManager.ConfigurationModel.UseMultipleSites)
                    {
                        SystemName = DataSource.SystemName;
                    }
                    else
                    {
                        SystemName = null;
                    }
                }
            }
        }
      
        /// <summary>
        /// A failed fetch is logged and leaves the current list in place, because Clear runs only
        /// after the fetch succeeds. Each storage is loaded on its own: one that fails is logged at
        /// debug level and skipped while the rest are still added.
        /// </summary>
        public async Task LoadDataStoragesDetail()
        {
            IEnumerable<ISerDataStorage> dataStorages;
            try
            {
                dataStorages = await this.DataSource.GetDataStoragesAsync();
                if (dataStorages == null)
                {
                    dataStorages = Enumerable.Empty<ISerDataStorage>();
                }

                this.DataStorages.Clear();
            }
            catch (Exception ex)
            {
                Log.Error("Could not get data storages, panel will not be refreshed.",ex);
                return;
            }

            foreach (var dataStorage in dataStorages)
            {
                try
                {
                    var device = await dataStorage.GetDeviceAsync();
                    var retention = await dataStorage.GetRetentionAsync(this.DataSource.ID);
                    // A null retention result gives the model a null oldest-recording value.
                    DataStorages.Add(new DataStorageModel(dataStorage, device, retention?.OldestRecording));
                    this.NotifyPropertyChanged("IsNoRecorderWarningVisible");
                }
                catch (Exception ex)
                {
                    Log.DebugException(ex);
                }
            }
        }

        /// <summary>
        /// An empty result is stored as null, the same as no result, so the open-linked command
        /// stays disabled. Exceptions are not caught here, but the finally block still clears the
        /// loading flag.
        /// </summary>
        private async Task LoadLinkedDataSources()
        {
            this.IsLoadingLinkedDataSources = true;
            try
            {
                var linkedDataSources = await _linkedPtzManager.GetLinkedDataSources(this.DataSourceModel);
                if (linkedDataSources?.Count > 0)
                {
                    this.LinkedDataSources = linkedDataSources;
                }
                else
                {
                    this.LinkedDataSources = null;
                }
            }
            finally
            {
                this.IsLoadingLinkedDataSources = false;
            }
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the thumbnail load is
        /// sent to the dispatcher.
        /// </summary>
        private void ScheduleThumbnailRefresh()
        {
            this.StartRefreshTimer(ref this._thumbnailRefreshTimer, THUMBNAIL_REFRESH_INTERVAL, () =>
            {
                this._dispatcher.InvokeAsync(this.LoadThumbnail);
            });
        }

        /// <summary>
        /// Any existing timer in the field is stopped first, so each field holds at most one timer.
        /// The timer fires once; the refresh action is responsible for scheduling the next cycle.
        /// </summary>
        private void StartRefreshTimer(ref Timer timer, TimeSpan interval, Action refreshAction)
        {
            this.StopRefreshTimer(ref timer);

            // It's possible that we could return from the LoadThumbnail method after we closed the panel
            // In that case do not try to schedule another refresh
            if (this.IsOpen)
            {
                timer = new Timer();
                timer.Interval = interval.TotalMilliseconds;
                timer.AutoReset = false;

                timer.Elapsed += (s, e) => refreshAction();

                timer.Start();
            }
        }

        /// <summary>
        /// Returns whether a timer was stopped, and sets the caller's field to null through the ref
        /// parameter.
        /// </summary>
        private bool StopRefreshTimer(ref Timer timer)
        {
            if (timer != null)
            {
                timer.Stop();
                timer.Dispose();
                timer = null;
                return true;
            }

            return false;
        }

        private bool CanExecuteLaunchDataSourceCommand()
        {
            return this.DataSource.IsStreamable();
        }

        private void ExecuteLaunchDataSourceCommand()
        {
            this.WorkspaceManager.LoadCellSourceInNextAvailableCell(this.DataSource, LaunchContentSourceTriggerType.BUTTON_CLICK);
        }

        private bool CanExecuteOpenDranetiaToolsCommand()
        {
             return this._dranetiaToolsManager.AppExists && DataSource != null;
        }

        private async Task ExecuteOpenDranetiaToolsCommand()
        {
            if (DataSource != null)
            {
                await this._dranetiaToolsManager.Open(this.DataSource);
            }
        }

        /// <summary>
        /// The command parameter is expected to be the panel view; after the investigation window
        /// is loaded, its parent hover panel is hidden. Any other parameter launches the window
        /// without hiding anything.
        /// </summary>
        private void ExecuteOnboardCameraStorageCommand(object obj)
        {
            this.WorkspaceManager.LoadInvestigationWindowForOnboardCameraStorage(this.DataSource);
            var owner = (obj as DataSourceInfoView)?.ParentHoverContentPanel;

            if (owner != null)
            {
                owner.IsHoverContentVisible = false;
            }
        }

        /// <summary>
        /// Enabled only when LoadLinkedDataSources found at least one linked source.
        /// </summary>
        private bool CanExecuteOpenLinkedDataSourcesCommand()
        {
            return (this.LinkedDataSources?.Count ?? 0) > 0;
        }

        /// <summary>
        /// Failures while launching are logged at debug level and not shown to the user.
        /// </summary>
        private void ExecuteOpenLinkedDataSourcesCommand()
        {
            try
            {
                // Only entries that are IxmeriaDataSourceModel with a data source behind them are
                // launched; other entries are silently skipped.
                var dataSources = this.LinkedDataSources.OfType<IxmeriaDataSourceModel>()
                    .Where(d => d.SerDataSource != null)
                    .Select(d => d.SerDataSource).ToList();

                this._launchAssociatedVideoHelper.LaunchAssociatedVideo(dataSources, null);
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }

        /// <summary>
        /// Supplies the member list that FindSystemNameForUser searches as its last lookup.
        /// </summary>
        private Task<List<ISerMember>> GetMembersAsync()
        {

            return _securityManager.Repository.GetMembersAsync();
        }

        /// <summary>
        /// Lookup order: an empty ID gives an empty name; with a single site, the local system's
        /// own ID also gives an empty name; then a connected site with the same system ID, then a
        /// member with the same ID; otherwise the parent-site text. For example, an ID matching
        /// connected site "North" returns "North" even if a member has that ID too.
        /// </summary>
        public string FindSystemNameForUser(
            List<ISerMember> members,
            string systemId)
        {
            if (string.IsNullOrEmpty(systemId))
            {
                return "";
            }

            if (!_loginManager.ConfigurationModel.UseMultipleSites)
            {
                if (_securityManager?.SerSystem?.ID != null && _securityManager.SerSystem.ID.Equals(systemId))
                {
                    return "";
                }
            }

            foreach (var site in _securityManager.Repository.ConnectionStore.GetConnectedSites())
            {
                if (string.Equals(systemId, site.SystemId))
                {
                    return site.Name;
                }
            }

            foreach (var member in members)
            {
                if (string.Equals(systemId, member.ID))
                {
                    return member.Name;
                }
            }

            return PhoenixStrings.ParentSiteText;
        }

        /// <summary>
        /// The restart flag is set before the query, so a failed query leaves it set and reopening
        /// the panel tries again. A null multiview clears the users and the flag, which ends the
        /// refresh chain.
        /// </summary>
        public async Task LoadUsersViewing()
        {
            this._restartUsersViewingRefreshTimerOnOpen = true;
            this.IsLoadingUsersViewing = true;
            try
            {
                ISerMultiview multiview = await DataSource.GetMultiviewAsync();
                if (multiview != null)
                {
                    var members = await GetMembersAsync();
                    var openSessions = new List<UserModel>();
                    foreach (ISerUserInfo info in multiview.UserInfo)
                    {
                        string site = FindSystemNameForUser(members, info.SystemId);
                        openSessions.Add(new IxmeriaUserModel(info, site));
                    }

                    // Each user's site name comes from FindSystemNameForUser, using the member
                    // list fetched once for this pass.
                    UsersViewing = new ReadOnlyCollection<UserModel>(openSessions);
                    if (UsersViewing.Count > 1)
                    {
                        MultipleUsersViewing = true;
                    }

                    this.ScheduleUsersViewingRefresh();
                }
                else
                {
                    UsersViewing = null;
                    _restartUsersViewingRefreshTimerOnOpen = false;
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
            finally
            {
                this.IsLoadingUsersViewing = false;
            }
        }

        private void ScheduleUsersViewingRefresh()
        {
            // Unlike the thumbnail refresh, this starts LoadUsersViewing directly on the timer's
            // thread-pool thread; each successful load reschedules the next one 15 seconds later.
            this.StartRefreshTimer(ref _sessionsRefreshTimer, USERS_VIEWING_REFRESH_INTERVAL, () => { this.LoadUsersViewing().RunAsync(); });
        }

        public bool IsLoadingUsersViewing
        {
            get { return _isLoadingUsersViewing; }
            set { Set(ref _isLoadingUsersViewing, value); }
        }

        /// <summary>
        /// Gets or sets whether the linked data sources are currently loading.
        /// </summary>
        public bool IsLoadingLinkedDataSources
        {
            get { return _isLoadingLinkedDataSources; }
            set { Set(ref _isLoadingLinkedDataSources, value); }
        }

        /// <summary>
        /// Gets the collection of linked data sources.
        /// </summary>
        public IList<DataSourceModel> LinkedDataSources
        {
            get { return _linkedDataSources; }
            set { Set(ref _linkedDataSources, value); }
        }
    }
}
