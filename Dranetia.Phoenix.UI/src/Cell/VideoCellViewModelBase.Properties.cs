/*
 * Holds the bindable state and input handling of a video cell view model: the data source and
 * stream interface, stream error and warning messages, PTZ button visibility, storage source,
 * render refresh rate and the current input mode. Assigning DataSource starts a chain of steps: a
 * null value becomes a NullDataSource, PTZ buttons are recomputed, the thumbnail and data source
 * view models are rebuilt, dependent properties are re-announced, and alarm and analytics checks
 * start. UpdateRefreshRate derives the rate from the cell's state, and UseHigherRefreshRateForTime
 * raises it for a while and then schedules a recompute on the UI scheduler. EnterMode and
 * LeaveMode keep LastInputMode choosing among PTZ, playback and navigation input.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using NodaTime;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Playback;
using Dranetia.Phoenix.Common.Ptz;
using Dranetia.Phoenix.Interfaces.Dimensions;
using Dranetia.Phoenix.Interfaces.Devices;
using Dranetia.Phoenix.Shared.EventViewer.Views;
using Dranetia.Phoenix.UI.Alerts.Messages;
using Dranetia.Phoenix.UI.Cell.Analytics;
using Dranetia.Phoenix.UI.Cell.Audio;
using Dranetia.Phoenix.UI.Cell.CellContextMenu;
using Dranetia.Phoenix.UI.Cell.CellContextMenu.Interfaces;
using Dranetia.Phoenix.UI.Cell.Helpers;
using Dranetia.Phoenix.UI.Cell.Plugin;
using Dranetia.Phoenix.UI.Cell.Ptz;
using Dranetia.Phoenix.UI.Cell.Ptz.Mouse;
using Dranetia.Phoenix.UI.Dialogs;
using Dranetia.Phoenix.UI.Playback;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Tucson.Controls;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Tucson.Core.Immersive;
using Dranetia.Phoenix.UI.Tucson.Core.Messages;
using Dranetia.Phoenix.UI.Util.Messages;
using Dranetia.Phoenix.UI.Util.Shutdown;
using Dranetia.Serenity.Exceptions;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Phoenix.Interfaces.Overlays;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.UI.Tucson.SourceManagers;
using Dranetia.Phoenix.DataTypes.Streaming;

namespace Dranetia.Phoenix.UI.Cell
{
    public partial class VideoCellViewModelBase : CellViewModelBase,
        ICanPtz,
        ICanMousePtz,
        IHaveTucsonController,
        IHaveSize,
        ICanDoPlayback,
        INotifyPropertyChanged,
        ICanCleanup,
        IEditBookmarkView,
        IReceiveStreamMessages,
        IHaveElement,
        ICanShutdown,
        IActionableItem,
        ICanToggleFullScreen,
        IHaveEscapeKeyHandler,
        IHaveAuxAndRelays,
        ICellAdvancedAnalyticsSupport
    {
        /// <summary>
        /// The default of -1, like any value that is not positive, keeps the stored aspect ratio.
        /// The raw argument, possibly -1, is still passed on to the plugin and analytics helpers,
        /// and the overlay size falls back to Size.Empty while no element is attached.
        /// </summary>
        public void OnVideoCellChange(double aspectRatio = -1)
        {
            if (aspectRatio > 0)
            {
                SourceVideoAspectRatio = aspectRatio;
            }

            PluginViewModel.OnVideoCellChange(aspectRatio, VideoRotation);

            VideoCellAdvancedAnalyticsHelper.OnVideoCellChange(
                VideoRotation,
                VideoAspectRatio,
                aspectRatio,
                Element?.Overlay?.Visual?.RenderSize ?? Size.Empty);

            UpdateVideoCellAdvancedAnalyticsHelper();
        }

        /// <summary>
        /// Used only while the latency measurement tool is shown. The event time goes through
        /// ToUniversalTime first so that Instant.FromDateTimeUtc gets a UTC-kind value.
        /// </summary>
        void OnPtzStarted(object sender, PtzEventArgs e)
        {
            if (ShowLatencyMeasurementTool)
            {
                Log.Debug("PTZ Started");
                TucsonController?.NotifyPtzStartedOrStopped(true, Instant.FromDateTimeUtc(e.EventTime.ToUniversalTime()));
            }
        }

        void OnPtzStopped(object sender, PtzEventArgs e)
        {
            if (ShowLatencyMeasurementTool)
            {
                Log.Debug("PTZ Stopped");
                TucsonController?.NotifyPtzStartedOrStopped(false, Instant.FromDateTimeUtc(e.EventTime.ToUniversalTime()));
            }
        }

        /// <summary>
        /// Re-announces another object's property change under the same name on this view model.
        /// </summary>
        void ReraisePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(e.PropertyName);
        }

        /// <summary>
        /// A change in the notification collection raises the refresh rate to 20 fps for
        /// OVERLAY_REFRESH_RATE_DELAY so the overlay redraws the change.
        /// </summary>
        private void Notifications_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            UseHigherRefreshRateForTime(OVERLAY_REFRESH_RATE_DELAY, RefreshRate.Rt20Fps);
        }

        /// <summary>
        /// An active joystick listener always blocks navigation. During synced playback the
        /// jump-to-time popup decides, and if that check throws, the exception is logged and
        /// navigation stays allowed. Otherwise the VCR controls' popup decides. The base class can
        /// still veto the result.
        /// </summary>
        public override bool AllowNavigation()
        {
            var allowNavigation = true;

            if (_joystickManager.JoystickListener != null)
            {
                allowNavigation = false;
            }
            else if (CellPlaybackHelper.HasSyncPlaybackTriggered())
            {
                // When performing a synced playback, check to see if the sync playback UI
                // element is opened
                try
                {
                    allowNavigation = !JumpToJoystickHandler.IsJumpToTimePopupOpen();
                }
                catch (Exception ex)
                {
                    Log.DebugException(ex);
                }
            }
            else
            {
                // Everywhere else check to see if the flyout panel for willow playback
                // is opened.
                allowNavigation = !CellVcrControlsViewModel.JumpToTimePopupIsOpen;
            }

            return base.AllowNavigation() && allowNavigation;
        }

        /// <summary>
        /// Fire-and-forget: the wheel task is not awaited, and nothing happens when there is no
        /// mouse PTZ manager.
        /// </summary>
        void ExecuteCellMouseWheelCommand(MouseWheelEventArgs eventArgs)
        {
            _mousePtzManager?.OnMouseWheel(eventArgs).RunAsync();
        }

        /// <summary>
        /// Clicking a cell that is not selected asks for its selection by cell id. The selection
        /// itself is done by whoever handles the message.
        /// </summary>
        void ExecuteCellPreviewMouseLeftButtonDown(MouseEventArgs e)
        {
            if (!IsSelected)
            {
                Messenger.Default.Send(new RequestCellSelectedMessage(CellInfo.Id));
            }
        }

        /// <summary>
        /// Plain wrapper over _isFullViewEnabled; setting it raises no change notification.
        /// </summary>
        public bool FullView
        {
            get => _isFullViewEnabled;
            set => _isFullViewEnabled = value;
        }

        /// <summary>
        /// With forceIsVisible given, hidden is simply its negation; the DataSource setter passes
        /// true to force the overlay visible. Without it, the overlay is hidden when there is no
        /// data source or it is a NullDataSource. Video cells cast Element to OverlayPanel, and the
        /// flag is written only when it differs and the plugin has a non-zero window handle.
        /// </summary>
        void UpdateOverlayVisibility(bool? forceIsVisible = null)
        {
            if (Element != null && CellInfo.ContentType == CellContentType.Video)
            {
                var isHidden = forceIsVisible.HasValue
                    ? !forceIsVisible.Value
                    : DataSource == null || DataSource is NullDataSource;

                if (((OverlayPanel)Element).IsHidden != isHidden)
                {
                    if ((PluginViewModel?.PluginWindowHandle ?? 0) != 0)
                    {
                        ((OverlayPanel)Element).IsHidden = isHidden;
                    }
                }
            }
        }

        public ICellPlaybackHelper CellPlaybackHelper { get; }

        public JumpToJoystickHandler JumpToJoystickHandler { get; }

        public bool AutoPtzMode { get; set; }

        /// <summary>
        /// After the interface changes, the current playback manager, if any, recomputes whether
        /// frame stepping is allowed.
        /// </summary>
        public ISerDataInterface DataInterface
        {
            get => _dataInterface;
            private set
            {
                Set(ref _dataInterface, value);
                GetCurrentPlaybackManager()?.UpdateAllowFrameStepping();
            }
        }

        /// <summary>
        /// The device's pipeline type is used only for NetP2P streams that have a data source;
        /// every other case reports Rtsp.
        /// </summary>
        public PipelineType StreamType => _dataInterface?.Protocol == StreamProtocol.NetP2P && DataSource != null
            ? DataSource.DeviceInfo.PipelineType
            : PipelineType.Rtsp;

        private ISerDataInterface SecondaryDataInterface { get; set; }

        /// <summary>
        /// The forced-downgrade flag is recorded even when there is no controller; in that case a
        /// completed task is returned.
        /// </summary>
        public Task DowngradeVideoQuality()
        {
            _forceDowngradedStream = true;
            return TucsonController?.DowngradeVideoQuality() ?? Task.CompletedTask;
        }

        public Task UpgradeVideoQuality()
        {
            _forceDowngradedStream = false;
            return TucsonController?.UpgradeVideoQuality() ?? Task.CompletedTask;
        }

        /// <summary>
        /// Returns 0 when there is no controller or it reports no video detail.
        /// </summary>
        public float GetFrameRate()
        {
            return TucsonController?.GetVideoDetail()?.FrameRate ?? 0;
        }

        public bool IsMaster => IsSelected;

        /// <summary>
        /// Error message is only set when the stream is present (i.e. underlying error) and no warning is to be shown to the user.
        /// This is to have a minor bit of elevation on any warnings that would be placed over the cell.
        /// </summary>
        public IStreamErrorMessage StreamErrorMessage
        {
            // When the stored error is the NoErrorStreamMessage singleton, the warning message is
            // shown in its place.
            get =>
                ReferenceEquals(_streamErrorMessage, NoErrorStreamMessage.Instance) //Underlying error but warning to be shown to the user
                    ? _streamWarningMessage
                    : _streamErrorMessage;

            // Change notification is always raised. The temporary 10 fps boost happens only when a
            // different instance is assigned, and StreamingStateChanged runs on every assignment.
            set
            {
                var originalStreamErrorMessage = _streamErrorMessage;

                _streamErrorMessage = value;

                NotifyPropertyChanged(nameof(StreamErrorMessage));

                if (!ReferenceEquals(originalStreamErrorMessage, value))
                {
                    UseHigherRefreshRateForTime(TimeSpan.FromSeconds(1), RefreshRate.Rt10Fps);
                }

                StreamingStateChanged();
            }
        }

        public IStreamErrorMessage StreamWarningMessage
        {
            get => _streamWarningMessage;
            set
            {
                // The effective StreamErrorMessage is captured before the change because a new
                // warning can change what the error getter returns. That happens while the stored
                // error is the NoErrorStreamMessage singleton.
                var originalErrorStreamMessage = StreamErrorMessage;

                Set(ref _streamWarningMessage, value);

                if (!ReferenceEquals(originalErrorStreamMessage, StreamErrorMessage))
                {
                    NotifyPropertyChanged(nameof(StreamErrorMessage));
                }
            }
        }

        public bool PermissionError
        {
            get => _permissionError;
            set => Set(ref _permissionError, value);
        }

        public bool SourceOffline
        {
            get => _sourceOffline;
            set => Set(ref _sourceOffline, value);
        }

        public ISerDataSource DataSource
        {
            get => _dataSource;
            private set
            {
                // A null assignment becomes a NullDataSource, so code after this line never sees a
                // null source.
                _dataSource = value ?? new NullDataSource();
                SetPtzButtonVisibilitiesByDataSource(_dataSource);

                DataSourceThumbnail = new DataSourceThumbnailViewModel(_dataSource);
                // The data source view model is rebuilt only when none exists or the source ID
                // differs, so reassigning the same source keeps its state.
                if (_dataSourceViewModel == null || _dataSourceViewModel.SerDataSource.ID != _dataSource.ID)
                {
                    DataSourceViewModel = GetDataSourceViewModel();
                }

                UpdateOverlayVisibility(true);

                PixelSearchViewModel.DataSource = _dataSource;
                NotifyPropertyChanged(nameof(DataSource));
                NotifyPropertyChanged(nameof(PlaybackPermission));
                NotifyPropertyChanged(nameof(HasRecordings));
                NotifyPropertyChanged(nameof(IsUsingDefaultDataInterfaces));

                ActivatePtzCommand.RaiseCanExecuteChanged();

                Messenger.Default.Send(new AlarmStatusRequestMessage(_dataSource));

                // Notify navigation manager of view model change so it updates PTZ states
                // properly
                _navigationManager.OnCellViewModelChanged(this);
                // The comment below requires SetAnalyticsConformanceAsync to run after _dataSource
                // is assigned. Both analytics calls are started without being awaited.
                StreamingStateChanged(true);
                SetIsAdvancedAnalyticsLicensed().RunAsync();

                // Must be called after the _dataSource is set or the analytic use flag will
                // not be correct and might cause an incorrect message to be display to the user.
                SetAnalyticsConformanceAsync().RunAsync();

                // An open event viewer is hidden when the new source has no device id; otherwise
                // it is reloaded for the new device.
                if (IsEventViewerVisible)
                {
                    var eventViewerViewModel = CellEventViewerViewModel;

                    if (_dataSource.DeviceId.IsNullOrEmpty())
                    {
                        // Do not allow retrieving events without a device reference
                        SetIsEventViewerVisible(false);
                    }
                    else
                    {
                        eventViewerViewModel.Initialize(_securityManager.SerSystem, _dataSource?.DeviceId, _dataSource?.EmbeddedDevice?.Name).RunAsync();
                    }
                }
            }
        }

        public RefreshRate RefreshRate
        {
            get => _refreshRate;
            set
            {
                // Raises change notification even when the value is unchanged.
                _refreshRate = value;
                NotifyPropertyChanged(nameof(RefreshRate));
            }
        }

        /// <summary>
        /// A priority ladder, checked in order. A cleaned-up cell is off. Fail or Loading VCR mode,
        /// enabled PTZ or a showing call-up dialog give 20 fps. Forward, Pause or Skipping give 10
        /// fps. Visible video stats give 5 fps, and anything else is off. Example: a paused cell
        /// that also has stats visible gets 10 fps, because the Pause check comes first.
        /// </summary>
        public override void UpdateRefreshRate()
        {
            if (IsCleanedUp)
            {
                RefreshRate = RefreshRate.RtOff;
            }
            else if (
                CurrentVcrMode == VcrMode.Fail ||
                CurrentVcrMode == VcrMode.Loading ||
                Status == CameraPtzStatus.PTZEnabled ||
                (
                    CellCallUpDialog != null &&
                    CellCallUpDialog.IsShowing
                )) // Likely not required, but leave it in since behavior was the same
            {
                RefreshRate = RefreshRate.Rt20Fps;
            }
            else if (CurrentVcrMode == VcrMode.Forward ||
                     CurrentVcrMode == VcrMode.Pause ||
                     CurrentVcrMode == VcrMode.Skipping)
            {
                RefreshRate = RefreshRate.Rt10Fps;
            }
            else if (VideoStatsViewModel.IsVisible)
            {
                RefreshRate = RefreshRate.Rt5Fps;
            }
            else
            {
                RefreshRate = RefreshRate.RtOff;
            }
        }

        /// <summary>
        /// Returns without change when the current rate compares greater, by enum value, than the
        /// requested one. Otherwise it applies the temporary rate and schedules a recompute after
        /// timeLimit on the UI scheduler. The recompute reads only the cell's state, so it does not
        /// know about other boosts still pending.
        /// </summary>
        void UseHigherRefreshRateForTime(TimeSpan timeLimit, RefreshRate tempRate)
        {
            if (RefreshRate > tempRate)
            {
                return;
            }

            RefreshRate = tempRate;

            _schedulerFactory.GetUIScheduler().Schedule(timeLimit, () => UpdateRefreshRate());
        }

        public DataSourceThumbnailViewModel DataSourceThumbnail
        {
            get => _dataSourceThumbnailViewModel;
            private set => Set(ref _dataSourceThumbnailViewModel, value);
        }

        public bool ShowCameraNameAndDateStamp
        {
            get => _showCameraNameAndDateStamp;
            set
            {
                // Raises change notification even when the value is unchanged.
                _showCameraNameAndDateStamp = value;
                NotifyPropertyChanged(nameof(ShowCameraNameAndDateStamp));
            }
        }

        /// <summary>
        /// The element is held through a weak reference, so this view model does not keep it alive;
        /// null is returned once it has been collected or was never set.
        /// </summary>
        IElement GetElement()
        {
            if (_element?.TryGetTarget(out var element) ?? false)
            {
                return element;
            }

            return null;
        }

        public IElement Element
        {
            get => GetElement();
            // Acts only when a different element instance is assigned. A non-null element replaces
            // a monitor that has already been created for another item, then registers with a
            // monitor not yet created; when there is no monitor at all, none is made here.
            // Clearing the element always replaces the monitor with a new one.
            set
            {
                if (!ReferenceEquals(GetElement(), value))
                {
                    if (value != null)
                    {
                        _element = new WeakReference<IElement>(value);

                        if (ElementCreationMonitor != null)
                        {
                            // Dispose of the original monitor and create a new one
                            // if we have an element but it's not the right one
                            if (ElementCreationMonitor.IsCreated &&
                                !ReferenceEquals(ElementCreationMonitor.CreatedItem, value))
                            {
                                ElementCreationMonitor?.Dispose();
                                ElementCreationMonitor = new ElementCreationMonitor(_memoryManager);
                            }

                            // Only need to register if this is the first time the creation monitor has been called
                            if (!ElementCreationMonitor.IsCreated)
                            {
                                ElementCreationMonitor.OnCreated(value);
                            }
                        }
                        UpdateOverlayVisibility();
                    }
                    else
                    {
                        _element = null;

                        // Recreate an element creation monitor if our old one has our old element
                        ElementCreationMonitor?.Dispose();
                        ElementCreationMonitor = new ElementCreationMonitor(_memoryManager);
                    }

                    NotifyPropertyChanged(nameof(Element));
                }
            }
        }

        public bool IsSnapshotSaved
        {
            get => _isSnapshotSaved;
            set
            {
                // Only a real change raises the refresh rate briefly and notifies, so the saved
                // indicator is drawn.
                if (_isSnapshotSaved != value)
                {
                    _isSnapshotSaved = value;

                    UseHigherRefreshRateForTime(OVERLAY_REFRESH_RATE_DELAY, RefreshRate.Rt20Fps);

                    NotifyPropertyChanged(nameof(IsSnapshotSaved));
                }
            }
        }

        /// <summary>
        /// Used on the UI Layer to determine if a PTZ button should display in the cell.
        /// </summary>
        public bool IsPtzButtonVisible
        {
            get => _isPtzButtonVisible;
        }

        /// <summary>
        /// Used on the UI Layer to determine if a Digital PTZ button should display in the cell.
        /// </summary>
        public bool IsDigitalPtzButtonVisible
        {
            get => _isDigitalPtzButtonVisible;
        }

        /// <summary>
        /// This method must be called by setting the DataSource up or else the PTZ buttons will not show in the cell.
        /// </summary>
        /// <param name="dataSource">The data source used to determine the visibility of the PTZ buttons.</param>
        void SetPtzButtonVisibilitiesByDataSource(ISerDataSource dataSource)
        {
            if (dataSource == null || SelectedDataStorageSource == StorageSource.Edge)
            {
                SetPtzButtonsVisibility(false, false);
            }
            else
            {
                SetPtzButtonsVisibility(dataSource.IsPTZ, !dataSource.IsPTZ);
            }
        }

        /// <summary>
        /// A null argument leaves that button unchanged. Set returns true only on a real change, so
        /// the command refresh and the linked-PTZ update run only then. Digital PTZ is also
        /// suppressed while the immersive layout prevents it.
        /// </summary>
        void SetPtzButtonsVisibility(bool? isPtzButtonVisible, bool? isDigitalPtzButtonVisible)
        {
            if (isPtzButtonVisible.HasValue && Set(ref _isPtzButtonVisible, isPtzButtonVisible.Value, nameof(IsPtzButtonVisible)))
            {
                ActivatePtzCommand.RaiseCanExecuteChanged();
                if (!_isPtzButtonVisible && DataSource?.IsPTZ == true)
                {
                    // This seems noisy especially during initial loading of the cell
                    Log.Debug($"PTZ button has been hidden for a camera that supports PTZ.{Environment.NewLine}{new System.Diagnostics.StackTrace().ToStringFilter("Dranetia.Phoenix.UI.Cell.VideoCellViewModelBase")}");
                }
            }

            if (isDigitalPtzButtonVisible.HasValue)
            {
                var isDigitalPtzAllowed = isDigitalPtzButtonVisible.Value && !DoesImmersiveCellLayoutPreventDigitalPtz();

                if (Set(ref _isDigitalPtzButtonVisible, isDigitalPtzAllowed, nameof(IsDigitalPtzButtonVisible)))
                {
                    LinkedPtzHelper.SetIsLinkedPtzAvailable();
                }
            }
        }

        void PtzController_OnImmersiveCellLayoutChanged(object sender, ImmersiveCellLayoutChangedEventArgs e)
        {
            Log.Debug($"Layout changed: {e.Layout}");

            // The layout must be stored before the visibility update, because
            // DoesImmersiveCellLayoutPreventDigitalPtz reads it.
            ImmersiveCellLayout = e.Layout;

            // Only the digital button is re-evaluated here, from the layout alone; the physical
            // PTZ button is left as it was.
            SetPtzButtonsVisibility(null, !DoesImmersiveCellLayoutPreventDigitalPtz());

            if (Status == CameraPtzStatus.PTZEnabled &&
                !IsDigitalPtzButtonVisible)
            {
                // This method is not awaited because when the cell is navigated to the
                // last PTZ focus point this method will deactivate the digital ptz.  When
                // the cell visuals are loaded then PTZ will be disabled and the PTZ
                // controller will send the layout changed message.  If the homepage window
                // is open at that time this will prevent the coordinated view from
                // progressing
                DeactivateDigitalPtz().RunAsync();
            }
        }

        bool DoesImmersiveCellLayoutPreventDigitalPtz()
        {
            // Only a split layout outside linked PTZ mode blocks digital PTZ.
            return _immersiveCellLayout == CellLayout.Split && !IsInLinkedPtzMode;
        }

        public override bool HasRecordings => DataSource?.HasClips == true;

        /// <summary>
        /// Presets count as available unless the cell's PTZ controller is the NullPtzController.
        /// </summary>
        public override bool IsPresetAvailable => !(CellPtzHelper.PtzController is NullPtzController);

        public CellVcrControlsViewModel CellVcrControlsViewModel
        {
            get => _cellVcrControlsViewModel;
            set => Set(ref _cellVcrControlsViewModel, value);
        }

        public VideoStatsViewModel VideoStatsViewModel { get; }

        public ZoomMapViewModel ZoomMapViewModel
        {
            get => _zoomMapViewModel;
            set
            {
                _zoomMapViewModel = value;
                NotifyPropertyChanged(nameof(ZoomMapViewModel));
            }
        }

        public AudioViewModel AudioViewModel
        {
            get => _audioViewModel;
            set
            {
                _audioViewModel = value;
                NotifyPropertyChanged(nameof(AudioViewModel));
            }
        }

        public SnapshotViewModel SnapshotViewModel
        {
            get => _snapshotViewModel;
            set => Set(ref _snapshotViewModel, value);
        }

        public ICellContextMenuViewModel CellContextMenuViewModel
        {
            get => _cellContextMenuViewModel;
            set => Set(ref _cellContextMenuViewModel, value);
        }

        public PlaybackCommandFeedback CurrentFeedback
        {
            get => _currentFeedback;
            set
            {
                _currentFeedback = value;
                NotifyPropertyChanged(nameof(CurrentFeedback));
                UseHigherRefreshRateForTime(OVERLAY_REFRESH_RATE_DELAY, RefreshRate.Rt20Fps);
            }
        }

        public bool HasExportPermission
        {
            get => _hasExportPermission;
            set => Set(ref _hasExportPermission, value);
        }

        public StorageSource SelectedDataStorageSource
        {
            // The value lives on CellInfo rather than a field here, so it stays with the cell's
            // info object. Only a real change is logged and notified.
            get => CellInfo.DataStorageSource;
            set
            {
                if (CellInfo.DataStorageSource != value)
                {
                    // For debugging storage switching
                    Log.Debug($"{CellInfo.DataStorageSource} -> {value}");

                    CellInfo.DataStorageSource = value;
                    NotifyPropertyChanged(nameof(SelectedDataStorageSource));
                    NotifyPropertyChanged(nameof(IsEdgeDataStorageSelected));
                }
            }
        }

        public bool IsEdgeDataStorageSelected => SelectedDataStorageSource == StorageSource.Edge;

        public bool IsUsingDefaultDataInterfaces => _cellDataSourceHelper.AvailableDataInterfaces == DataSource?.DataInterfaces;

        public IPluginViewModel PluginViewModel
        {
            get => _pluginViewModel;
            set
            {
                // HasPlugin is re-announced because it depends on this view model.
                Set(ref _pluginViewModel, value);
                NotifyPropertyChanged(nameof(HasPlugin));
            }
        }

        public bool IsSelfDowngraded => TucsonController?.IsSelfDowngraded == true;

        public PixelSearchViewModel PixelSearchViewModel { get; }

        public bool IsCancelled
        {
            get => _isCancelled;
            set => Set(ref _isCancelled, value);
        }

        public bool IsEventViewerVisible => _isEventViewerVisible;

        public CellEventViewerViewModel CellEventViewerViewModel
        {
            get => _cellEventViewerViewModel;
            set => Set(ref _cellEventViewerViewModel, value);
        }

        /// <summary>
        /// Maps the selected storage source onto the data source view model's flags. Downloaded
        /// keeps the current DataEncodingID, while None and the default case clear it. Edge also
        /// turns on full view and picks the first storage of Edge type, or null when the source
        /// returns none. The storage properties are re-announced even when nothing changed.
        /// </summary>
        async Task UpdateDataSourceStorage(bool reloadClips = false)
        {
            if (DataSourceViewModel == null)
            {
                Log.Debug("DataSourceViewModel is null.");
                return;
            }

            switch (SelectedDataStorageSource)
            {
                case StorageSource.None:
                    DataSourceViewModel.DownloadedClipsOnly = false;
                    DataSourceViewModel.NoDownloadedClips = true;
                    DataSourceViewModel.SerDataStorage = null;
                    DataSourceViewModel.UseEdgeDataStorage = false;
                    DataSourceViewModel.DataEncodingID = null;
                    break;
                case StorageSource.Downloaded:
                    DataSourceViewModel.DownloadedClipsOnly = true;
                    DataSourceViewModel.NoDownloadedClips = false;
                    DataSourceViewModel.SerDataStorage = null;
                    DataSourceViewModel.UseEdgeDataStorage = false;
                    break;
                case StorageSource.Edge:
                {
                    DataSourceViewModel.DownloadedClipsOnly = false;
                    DataSourceViewModel.NoDownloadedClips = false;
                    DataSourceViewModel.UseEdgeDataStorage = true;
                    IsFullViewEnabled = true;
                    // Here DataSource is assumed to be set; the other cases do not touch it.
                    var dataStorages = await DataSource.GetAllDataStoragesAsync();
                    DataSourceViewModel.SerDataStorage = dataStorages != null ? dataStorages.FirstOrDefault(ds => ds.DataStorageType == DataStorageType.Edge) : null;
                    break;
                }
                default:
                    DataSourceViewModel.DownloadedClipsOnly = false;
                    DataSourceViewModel.NoDownloadedClips = false;
                    DataSourceViewModel.SerDataStorage = null;
                    DataSourceViewModel.UseEdgeDataStorage = false;
                    DataSourceViewModel.DataEncodingID = null;
                    break;
            }

            if (reloadClips)
            {
                // Let's ask the view model to request new clips since something we changed requires different clips to be requested
                await DataSourceViewModel.RequestClipsAsync();
            }

            NotifyPropertyChanged(nameof(SelectedDataStorageSource));
            NotifyPropertyChanged(nameof(IsEdgeDataStorageSelected));
        }

        void EnterMode(CellInputMode mode)
        {
            // The requested mode is taken first, and the branches below only override it. PTZ
            // stays PTZ when joystick or keyboard input is wanted. Playback falls back to
            // navigation when that input is not wanted.
            LastInputMode = mode;

            if (IsLoaded)
            {
                // The PTZ entries of the context menu are switched by whether the cell is in
                // playback; unlike LeaveMode, there is no null check on the menu here.
                _cellContextMenuViewModel.PTZContextMenuInPlayback(!CellPlaybackHelper.IsPlaybackMode());
            }

            if (mode == CellInputMode.PtzInputMode && WantsJoystickOrKeyboardInput)
            {
                // Since we now exited playback mode, this mean is good to enter ptz mode
                LastInputMode = CellInputMode.PtzInputMode;
            }
            else if (mode == CellInputMode.PlaybackInputMode && !WantsJoystickOrKeyboardInput)
            {
                // UInput is enabled already so use navigation as default input
                LastInputMode = CellInputMode.NavigationInputMode;
            }
            NotifyPropertyChanged(nameof(IsCellVcrControlsVisible));
        }

        void LeaveMode(CellInputMode mode)
        {
            if (IsLoaded && _cellContextMenuViewModel != null)
            {
                _cellContextMenuViewModel.PTZContextMenuInPlayback(!CellPlaybackHelper.IsPlaybackMode());
            }

            // Nothing changes unless the mode being left is the current one. The fallback then
            // follows the branches below. Example: leaving PTZ while playback is set returns to
            // playback input; leaving PTZ without playback goes to navigation.
            if (LastInputMode == mode)
            {
                if (mode == CellInputMode.PlaybackInputMode && IsPtzStatus)
                {
                    // We just exited playback mode and now we need to restart with Ptz to keep a working state
                    LastInputMode = CellInputMode.PtzInputMode;
                }
                else if (mode == CellInputMode.PtzInputMode && IsPlaybackSet())
                {
                    // PTZ is no longer ON and PB was ON before it, so continue with it
                    LastInputMode = CellInputMode.PlaybackInputMode;
                }
                else if (mode == CellInputMode.PtzInputMode)
                {
                    LastInputMode = CellInputMode.NavigationInputMode;
                }
                else if (mode == CellInputMode.NavigationInputMode && IsPlaybackSet())
                {
                    // PtzStatus not set either so keep PB
                    LastInputMode = CellInputMode.PlaybackInputMode;
                }
                else
                {
                    LastInputMode = CellInputMode.NavigationInputMode;
                }
            }
            NotifyPropertyChanged(nameof(IsCellVcrControlsVisible));
        }

        public override async Task HandleJoystickData(int x, int y, int z, int u)
        {
            try
            {
                // Joystick data reaches the PTZ controller only while PTZ is enabled, input is
                // wanted and PTZ is the current input mode. The base handler always gets the data
                // afterwards.
                if (Status == CameraPtzStatus.PTZEnabled && WantsJoystickOrKeyboardInput && LastInputMode == CellInputMode.PtzInputMode)
                {
                    await CellPtzHelper.PtzController.HandleJoystickData(x, y, z, u);
                }

                // The base handler is awaited, so a SerenityException from it
                // reaches the catch below.
                await base.HandleJoystickData(x, y, z, u);
            }
            catch (SerenityException e)
            {
                // A SerenityException from either call is turned into a cell notification instead
                // of propagating.
                ExceptionCellNotificationConverter(e);
            }
        }
        public override Task ShowCellCallUpDialog(Key key, CallUpDialogMode callUpMode)
        {
            // Note after several more steps, the CellCallUpPaneView.xaml CallUpPaneViewKeyDown() function gets call in the UI Layer.
            if (key == Key.None && callUpMode == CallUpDialogMode.TriggerPreset && !PixelSearchViewModel.IsEnabled)
            {
                Messenger.Default.Send(new UpdateCellCallUpDialogMessage(this, false), GetTabMessageToken());
            }

            return PixelSearchViewModel.IsEnabled ? Task.CompletedTask : base.ShowCellCallUpDialog(key, callUpMode);
        }

        /// <summary>
        /// Does nothing when no snapshot view model is set.
        /// </summary>
        public void Snapshot()
        {
            SnapshotViewModel?.SaveSnapShotCommand();
        }

        public void Enter()
        {
            try
            {
                // Default to PTZ mode
                if (DataSource.IsPTZ && !UI.Util.Keyboard.KeysDown.IsAltKeyHeldDown())
                {
                    ActivatePtzCommand.Execute(null);
                }
                else
                {
                    ActivateDigitalPtzCommand.Execute(null);
                }

                LastInputMode = CellInputMode.PtzInputMode;
            }
            catch (SerenityException e)
            {
                ExceptionCellNotificationConverter(e);
            }
        }
    }
}
