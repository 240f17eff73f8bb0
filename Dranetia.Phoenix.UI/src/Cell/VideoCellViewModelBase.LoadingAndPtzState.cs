/*
 * Loads a video cell's content and manages its streaming controller and PTZ (pan-tilt-zoom) state.
 * LoadCellContentAsyncInternal runs a fixed chain: data source, audio, streaming controller, saved
 * playback state, stats, video load, PTZ controller, previous PTZ mode and loop timer, checking
 * the cancel token after each await and always signalling _loadingSource at the end.
 * OnTucsonControllerChanged rewires the timestamp subscription and property forwarding whenever
 * the controller is replaced. PTZ state goes through the CellInfo fields PreviousPtzStatus and
 * PreviousPtzState: BackupPtzState writes them, RestorePtzState and RestorePreviousPtzMode read
 * them, and HasDigitalPtzStateChanged compares against them. That comparison is suppressed while
 * _restoringPtzState is set and for three calls after its counter is reset.
 */
using GalaSoft.MvvmLight.Messaging;
using NodaTime;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.Interfaces.Dimensions;
using Dranetia.Phoenix.UI.Cell.Analytics;
using Dranetia.Phoenix.UI.Cell.Notification;
using Dranetia.Phoenix.UI.Cell.Plugin;
using Dranetia.Phoenix.UI.Cell.Ptz;
using Dranetia.Phoenix.UI.Cell.Ptz.Mouse;
using Dranetia.Phoenix.UI.Cell.Ptz.Serenity;
using Dranetia.Phoenix.UI.Core.Exceptions;
using Dranetia.Phoenix.UI.Dialogs;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.UI.Tucson.Controls;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Tucson.Core.Messages;
using Dranetia.Phoenix.UI.Tucson.Extensions;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Shutdown;
using Dranetia.Serenity.Exceptions;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources.Custom;
using System;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Threading;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Cell
{
    public partial class VideoCellViewModelBase : CellViewModelBase, ICanPtz, ICanMousePtz, IHaveTucsonController,
        IHaveSize, ICanDoPlayback, INotifyPropertyChanged, ICanCleanup, IEditBookmarkView, IReceiveStreamMessages,
        IHaveElement, ICanShutdown, IActionableItem, ICanToggleFullScreen, IHaveEscapeKeyHandler, IHaveAuxAndRelays, ICellAdvancedAnalyticsSupport
    {
        /// <summary>
        /// Disposes the old timestamp subscription first, so the previous controller's stream time
        /// no longer writes Timestamp. An old controller that is not yet disposed is disposed
        /// without awaiting.
        /// </summary>
        protected override void OnTucsonControllerChanged(ITucsonController fromOldValue)
        {
            _timestampSubscription.Dispose();

            if (null != fromOldValue &&
                !fromOldValue.IsDisposed)
            {
                fromOldValue.DisposeAsync().RunAsync();
            }

            if (null != TucsonController)
            {
                // The subscription is keyed by the new controller's Id; each stream time update
                // goes through Set, which raises the Timestamp change notification.
                _timestampSubscription = _tucsonControllerFactory.TimestampProvider.Subscribe(TucsonController.Id, streamTime => { Timestamp = streamTime.Time; });
                TucsonController.PropertyChanged += TucsonController_PropertyChanged;
                ApplyAdvancedAnalyticsSettingsIfLicensed();
                ApplyUseLiveForTimestampSetting();
            }

            // Runs whether or not a new controller was assigned, including when the controller is
            // set to null.
            StreamingStateChanged(false);
        }

        /// <summary>
        /// Re-raises three controller property names as this view model's own notifications and
        /// ignores every other name. A BufferingPercent change is passed on with the current value
        /// read back through this class's BufferingPercent.
        /// </summary>
        private void TucsonController_PropertyChanged(object sender, PropertyChangedEventArgs a)
        {
            if (a.PropertyName == nameof(TucsonController.IsDisplayedLocally))
            {
                NotifyPropertyChanged(nameof(IsDisplayedLocally));
            }
            else if (a.PropertyName == nameof(TucsonController.IsSelfDowngraded))
            {
                NotifyPropertyChanged(nameof(IsSelfDowngraded));
            }
            else if (a.PropertyName == nameof(TucsonController.BufferingPercent))
            {
                OnBufferingPercentChange(BufferingPercent);
            }
        }

        /// <summary>
        /// Computed on each read from the playback helper; nothing here raises a change
        /// notification for it.
        /// </summary>
        public bool IsLive => !CellPlaybackHelper.IsPlaybackMode();

        public Instant Timestamp
        {
            get => _timestamp;
            set => Set(ref _timestamp, value);
        }

        /// <summary>
        /// A null layout returns before the base call. The quality downgrade or upgrade runs on the
        /// thread pool and is not awaited, so the later steps and the base call may run before it
        /// finishes.
        /// </summary>
        public override void CellLocationChanged(ISerCellGridDefinition newLayout)
        {
            if (newLayout == null)
            {
                return;
            }

            VideoStatsViewModel.OnStreamChanged();

            Task.Run(() => VideoCellViewModelBaseExtensions.DowngradeOrUpgradeVideoQuality(this, newLayout));

            ApplyUseLiveForTimestampSetting();

            NotifyPropertyChanged(nameof(IsHighDensityLayout));
            NotifyPropertyChanged(nameof(IsSuperHighDensityLayout));

            base.CellLocationChanged(newLayout);
        }

        /// <summary>
        /// Being async void, no exception can reach the caller, so every failure is handled here.
        /// This toggles the lock: unlock when locked, otherwise lock, each only when
        /// OnPerformingUserPlaybackAction allows it. An HTTP failure shows an unavailable-camera
        /// notification, a SerenityException is converted into a notification, and anything else is
        /// only logged.
        /// </summary>
        public async void ExecuteLockPtzCommand()
        {
            try
            {
                if (CellPtzHelper.PtzController.Lock.IsLocked)
                {
                    if (OnPerformingUserPlaybackAction(UserPlaybackAction.UnlockingPtz))
                    {
                        await CellPtzHelper.PtzController.Lock.Unlock();
                    }
                }
                else if (OnPerformingUserPlaybackAction(UserPlaybackAction.LockingPtz))
                {
                    await CellPtzHelper.PtzController.Lock.Lock();
                }
            }
            catch (HttpRequestException e)
            {
                Log.DebugException(e);
                DisplayCellNotificationMessageReceived(new DisplayCellNotificationMessage(PhoenixStrings.PtzCameraUnavailable, CellInfo.Id));
            }
            catch (SerenityException e)
            {
                ExceptionCellNotificationConverter(e);
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }
        }

        protected internal override async Task LoadCellContentAsyncInternal(CancellationToken cancelToken)
        {
            // A load started during cleanup or after cancellation is marked cancelled at once; the
            // finally block below is not reached on this path.
            if (IsCleaningUp || cancelToken.IsCancellationRequested)
            {
                IsCancelled = true;
                return;
            }
            // Each load gets a fresh completion source. Cancelling completes it with false, so
            // anything awaiting video display does not wait forever.
            _videoShowing = new TaskCompletionSource<bool>();
            cancelToken.Register(() => _videoShowing.TrySetResult(false));

            // The monitor is replaced on every load and the previous one disposed.
            ElementCreationMonitor?.Dispose();
            ElementCreationMonitor = new ElementCreationMonitor(_memoryManager);

            try
            {
                RegisterForPlaybackManagerEvents();
                InitializePlaybackManagerTimers();

                var dataSourceFound = await SetUpDataSource(false);
                var isRealDataSource = !(DataSource is NullDataSource);

                // A source counts as offline only when it reports IsOnline false and the cell has
                // no saved single playback state. A null DataSource is not treated as offline
                // here.
                var offLine = DataSource?.IsOnline == false && this.CellInfo?.SinglePlaybackState == null;

                // Set before the branch, so it is true on both the full path and the error path.
                HasVideo = true;
                
                // The full load needs a found, non-null data source with at least one selected
                // data interface that is not offline. Anything else takes the error branch below.
                if (dataSourceFound && isRealDataSource && _cellDataSourceHelper.SelectedDataInterfaces.Any() &&
                    !offLine)
                {
                    InitializeAudioViewModel();
                    await LoadTucsonController();

                    if (cancelToken.IsCancellationRequested)
                    {
                        IsCancelled = true;
                        return;
                    }

                    if (null != _syncPlaybackManager)
                    {
                        // RestoreSyncPlaybackState is started without awaiting. The suspend scope
                        // therefore ends when the call returns, not when the restore completes.
                        using (SyncPlaybackManager.StartSuspendCommands())
                        {
                            RestoreSyncPlaybackState().RunAsync();
                        }
                    }

                    if (cancelToken.IsCancellationRequested)
                    {
                        IsCancelled = true;
                        return;
                    }

                    // Unlike the sync restore, this one is awaited, so commands stay suspended for
                    // the whole single-playback restore.
                    using (PlaybackManager.StartSuspendCommands())
                    {
                        await RestoreSinglePlaybackState();
                    }

                    
                    VideoStatsViewModel.DataInterfaces = _cellDataSourceHelper.SelectedDataInterfaces;
                    VideoStatsViewModel.VideoEncodingConfigs = await _cellDataSourceHelper.DataSource.GetConfigVideoEncodingsAsync();

                    if (cancelToken.IsCancellationRequested)
                    {
                        IsCancelled = true;
                        return;
                    }

                    // OnVideoLoaded runs on the thread pool alongside PTZ controller loading and
                    // is awaited further down.
                    var videoLoadTask = Task.Run(() => OnVideoLoaded(cancelToken));

                    // The controller is captured in a local so that the cancel callback stops this
                    // controller even if the property is replaced later.
                    var tucsonController = TucsonController;
                    cancelToken.Register(() => tucsonController.Stop().RunAsync());

                    await LoadPtzController();

                    if (cancelToken.IsCancellationRequested)
                    {
                        IsCancelled = true;
                        return;
                    }

                    
                    // Restores the previous mode unless the tab is a sequence; a missing tab or
                    // definition counts as not a sequence.
                    if (ParentTabViewModel?.TabDefinition?.IsSequence != true)
                    {
                        await RestorePreviousPtzMode(cancelToken);
                    }

                    if (cancelToken.IsCancellationRequested)
                    {
                        IsCancelled = true;
                        return;
                    }
                    
                    await videoLoadTask;

                    if (cancelToken.IsCancellationRequested)
                    {
                        IsCancelled = true;
                        return;
                    }
                    
                    // Runs only after the video load task has finished.
                    _mousePtzManager?.AdjustCapabilitiesFor(DataSource);

                    if (_cellInfo?.LoopTime != TimeSpan.Zero)
                    {
                        // Schedules LoopTimerExpired on the UI scheduler every LoopTime. No timer
                        // is created if the factory returns no scheduler.
                        _loopTimer = _schedulerFactory.GetUIScheduler()
                            ?.SchedulePeriodic(
                                _cellInfo.LoopTime,
                                LoopTimerExpired);
                    }
                }
                else
                {
                    // On the error path the display source completes with false right away. The
                    // controller is still loaded so that the error overlay has a stream state;
                    // isLive is false when there is no controller.
                    _videoShowing.TrySetResult(false);
                    await LoadTucsonController();
                    var isLive = TucsonController?.IsLive() ?? false;

                    // Errors are set only for a real data source. Offline gives DataSourceOffline;
                    // an online source that still failed the checks above is treated as a
                    // permission error. For example, an online camera with no selected data
                    // interfaces ends with PermissionError true.
                    if (isRealDataSource && DataSource != null)
                    {
                        if (!DataSource.IsOnline)
                        {
                            StreamErrorMessage = new AdHocStreamErrorMessage(StreamError.DataSourceOffline, isLive);
                        }
                        else
                        {
                            PermissionError = true;
                            StreamErrorMessage = new AdHocStreamErrorMessage(StreamError.Permissions, isLive);
                        }
                    }

                    UpdateOverlayVisibility(null);
                    IsLoading = false;
                }

                if (cancelToken.IsCancellationRequested)
                {
                    IsCancelled = true;
                    return;
                }
                SetOverlayVisibility(ShowCameraNameAndDateStamp);
                
                SetImmersivePositionIndicator(_workspaceManager.UserPreferences?.ShowImmersivePositionIndicator ?? false);
                
                SetAggregatedSiteTooltipText();

                // The permission queries pass DataSource?.SystemId, which is null when no data
                // source is set.
                HasAddBookmarkPermission = await _bookmarkManager.GetHasAddBookmarkPermissionAsync(true, DataSource?.SystemId, DataSourceID);
                HasAddPrivateBookmarkPermission = await _bookmarkManager.GetHasAddPrivateBookmarkPermissionAsync(true, DataSource?.SystemId);
                HasDeleteBookmarkPermission = await _bookmarkManager.GetHasDeleteBookmarkPermissionAsync(true, DataSource?.SystemId);
                HasExportPermission = await _securityManager.Repository.HasAddExportPermission(DataSource?.SystemId);

                // The base load runs last, after every cell-specific step has succeeded.
                await base.LoadCellContentAsyncInternal(cancelToken);
            }
            catch (TaskCanceledException e)
            {
                IsCancelled = true;
                Log.InfoException("Cell load was cancelled.", e);
            }
            catch (Exception e)
            {
                Log.WarnException("Error loading cell content.", e);
            }
            finally
            {
                // Completed on every outcome, including errors and cancellation after the try
                // began.
                _loadingSource.TrySetResult(true);
                ParentTabViewModel?.TabModeViewModel?.ParentTabViewModel?.CheckIsDirty();
                // A load that ended without IsLoaded being set is reported as cancelled, so a
                // failed load and a cancelled one look the same to callers.
                if(!IsLoaded && !IsCancelled)
                    IsCancelled = true;
            }
        }

        /// <summary>
        /// When the cell is remote controlled, its input mode is not DoNotChange, and x, y and z
        /// are all null, the cell drops back to default PTZ status and closes picture-in-picture.
        /// </summary>
        public void HandlePtzChanges(int? x, int? y, int? z, double? cropWidth, double? cropHeight)
        {
            Log.Info(
                $"Received Cell Modified from Crop Properties: X({x}), Y({y}), Z({z}), Crop Height({cropHeight}), Crop Width({cropWidth})");
            if (IsRemoteControlled && RemoteControlInputMode != MonitorCellInputMode.DoNotChange)
            {
                if (x == null && y == null && z == null)
                {
                    Status = CameraPtzStatus.Default;
                    ZoomMapViewModel.ShowPictureInPicture = false;
                    ZoomMapViewModel.StopSnapShotTimer();
                }
            }

            // All five values null means no PTZ or crop, so a digital controller hands back to the
            // primary one. Any crop value switches a Serenity controller to the secondary one. For
            // example, x=5 with a crop width of 0.5 on a Serenity controller triggers that switch.
            if (x == null && y == null && z == null && cropWidth == null && cropHeight == null)
            {
                if (CellPtzHelper.PtzController is DigitalPtzController)
                {
                    CellPtzHelper.SwitchToPrimaryPtzController(DataSource).RunAsync();
                }
            }
            else if (cropWidth != null || cropHeight != null)
            {
                if (CellPtzHelper.PtzController is SerenityPtzController)
                {
                    CellPtzHelper.SwitchToSecondaryPtzController(DataSource).RunAsync();
                }
            }

            // The switches above are started without awaiting; this call goes to whatever
            // controller CellPtzHelper holds at this moment.
            CellPtzHelper.PtzController.HandlePtzChanges(x, y, z, cropWidth, cropHeight);
        }

        /// <summary>
        /// While playback is active, meaning there is a state, an anchor other than the Unix epoch
        /// and a non-default VcrMode, forward playback is sought back to its anchor on each tick,
        /// which replays the same span. A speed of zero or below leaves the timer running without
        /// seeking. Once playback is inactive, the timer is removed.
        /// </summary>
        private void LoopTimerExpired()
        {
            var playbackState = _playbackManager?.GetPlaybackState();

            if (playbackState != null &&
                playbackState?.PlayParameter?.Anchor != UNIX_EPOCH &&
                playbackState?.VcrMode != default(VcrMode))
            {
                if (playbackState.Speed > 0)
                {
                    var date = playbackState.PlayParameter.Anchor.ToDateTimeUtc();
                    _playbackManager.Seek(date);
                }
            }
            else
            {
                DisposeLoopTimer();
            }
        }

        /// <summary>
        /// Zeroing LoopTime on CellInfo keeps the next load from recreating the timer. Swapping in
        /// Disposable.Empty makes any later disposal of the field do nothing.
        /// </summary>
        private void DisposeLoopTimer()
        {
            CellInfo.LoopTime = TimeSpan.Zero;
            _loopTimer.Dispose();
            _loopTimer = Disposable.Empty;
        }

        public async Task UpdateDeleteBookmarkPermission()
        {
            // Unlike the load path, this passes false and no system id.
            HasDeleteBookmarkPermission = await _bookmarkManager.GetHasDeleteBookmarkPermissionAsync(false, null);
        }

        private void InitializeAudioViewModel()
        {
            try
            {
                // Audio may start when the cell is not muted or when AutoStartAudio is on, which
                // defaults to true if preferences are missing. Example: a muted cell with
                // AutoStartAudio false gives false regardless of the auto-play option.
                var isAudioAvailableForStartup = !CellInfo.IsMuted ||
                                                 (_workspaceManager?.UserPreferences?.AutoStartAudio ?? true);

                if (isAudioAvailableForStartup)
                {
                    // Even when allowed, audio stays off for an unselected cell whose auto-play
                    // option is None.
                    var isUnselectedWithAutoPlayOff = _workspaceManager?.UserPreferences?.AutoPlayAudioOption == AutoPlayAudioOptions.None &&
                                                      !IsSelected;

                    isAudioAvailableForStartup = !isUnselectedWithAutoPlayOff;
                }

                var quality = GetVideoQuality();

                AudioViewModel.Initialize(DataSource, isAudioAvailableForStartup, CellInfo, quality);
            }
            catch (InvalidOperationException e)
            {
                Log.Error("Could not initialize audio.", e);
            }
            catch (DataSourceNotFoundException e)
            {
                Log.Error("Could not find audio datasource.", e);
            }
            catch (DataInterfaceNotFoundException e)
            {
                Log.Error("Could not find audio data interface.", e);
            }
            catch (NullReferenceException e)
            {
                Log.Error("An error occured while trying to initialize audio.", e);
            }
        }

        private async Task LoadPtzController()
        {
            var useChannel = _loginManager.ConfigurationModel.UseChannelToSendPtzCommand;
            // The handler is removed from the controller current before loading and added to the
            // one current after. This keeps it attached to the newly loaded controller and avoids
            // a double subscription.
            CellPtzHelper.PtzController.ImmersiveCellLayoutChanged -= PtzController_OnImmersiveCellLayoutChanged;
            // ConfigureAwait(false) means the rest of this method may continue off the UI thread.
            await CellPtzHelper.LoadPtzController(DataSource, DataInterface, useChannel).ConfigureAwait(false);
            CellPtzHelper.PtzController.ImmersiveCellLayoutChanged += PtzController_OnImmersiveCellLayoutChanged;

            NotifyPropertyChanged(nameof(IsPresetAvailable));

            // AutoPtzMode is a one-shot request. PTZ is activated only if not already in PTZ mode
            // and the camera supports PTZ, and the flag is cleared either way.
            if (!IsInPtzMode && DataSource.IsPTZ && AutoPtzMode)
            {
                ExecuteActivatePtzCommand();
            }

            AutoPtzMode = false;
        }
        
        public async Task RestorePtzState(int ptzStatus, 
            ISerPtzState ptzState, 
            bool calledFromControlOrder = false)
        {
            // Nothing happens without an element. Resetting the counter makes
            // HasDigitalPtzStateChanged skip its next three calls, and _restoringPtzState blocks
            // it entirely until the finally block clears it.
            if (Element != null)
            {
                _delayDigitalPtzStateChangeCheck = 0;

                _restoringPtzState = true;
                try
                {
                    if ((_cellInfo != null))
                    {
                        // The given status and state are stored on the cell first, because the
                        // restore steps below read them back from CellInfo.
                        _cellInfo.PreviousPtzStatus = ptzStatus;
                        _cellInfo.PreviousPtzState = ptzState;

                        // When the saved status differs from the current one, the current mode
                        // (digital or on-board) is switched off, then the saved mode is restored
                        // under a timeout. When the status is unchanged, only the saved position
                        // is reapplied.
                        if (Status != (CameraPtzStatus)_cellInfo.PreviousPtzStatus)
                        {
                            if (Status == CameraPtzStatus.Digital)
                            {
                                await DeactivateDigitalPtz();
                            }
                            else if (Status == CameraPtzStatus.OnBoard)
                            {
                                await DeactivatePtz();
                            }

                            await TryToRestorePreviousPtzMode();
                        }           
                        else if (_cellInfo?.PreviousPtzState != null)
                        {
                            CellPtzHelper?.PtzController?.RestorePtzState(_cellInfo?.PreviousPtzState);
                        }

                        // Linked PTZ state is restored in both cases; any failure is logged at
                        // debug level.
                        await LinkedPtzHelper.RestoreState(_cellInfo);
                    }
                }
                catch (Exception e)
                {
                    Log.DebugException(e);
                }
                finally
                {
                    _restoringPtzState = false;
                }
            }
            
        }

        /// <summary>
        /// Try to restore PTZ mode within timeout.
        /// </summary>
        private async Task TryToRestorePreviousPtzMode()
        {
            // The token source is cancelled only on timeout or task cancellation, which tells
            // RestorePreviousPtzMode's snapshot update to stop. Other exceptions are rethrown. The
            // time limit is MAX_SNAPSHOT_WAIT.
            var cancelTokSrc = new CancellationTokenSource();

            try
            {
                await RestorePreviousPtzMode(cancelTokSrc.Token)
                    .TimeoutAfter(MAX_SNAPSHOT_WAIT);
            }
            catch (Exception e)
            {
                if (e is TaskCanceledException || e is TimeoutException)
                {
                    cancelTokSrc.Cancel();
                }
                else
                {
                    throw;
                }
            }
        }

        private async Task RestorePreviousPtzMode(CancellationToken cancelToken)
        {
            // Cleared on each attempt and set again below only when digital restore must wait for
            // an element.
            _restorePreviousPtzMode = false;

            switch (CellInfo.PreviousPtzStatus)
            {
                case (int)CameraPtzStatus.Default:
                    // Default status just reapplies the saved state, which may be null.
                    CellPtzHelper?.PtzController?.RestorePtzState(CellInfo.PreviousPtzState);
                    break;
                case (int)CameraPtzStatus.OnBoard:
                    ExecuteActivatePtzCommand();
                    break;
                case (int)CameraPtzStatus.Digital:
                    if (Element == null)
                    {
                        // Without an element, digital mode cannot start, so the restore is flagged
                        // for later instead.
                        _restorePreviousPtzMode = true;
                    }
                    else
                    {
                        ExecuteActivateDigitalPtzCommand();

                        // Polls every 10 ms until Status becomes Digital or the maximum wait
                        // passes. For example, a limit of 1000 ms allows at most 100 polls. The
                        // loop ends either way, and the code below runs even if digital mode never
                        // started.
                        for (int waitMs = 0; Status != CameraPtzStatus.Digital && waitMs < Constants.MaxWaitForExecuteActivateDigitalPtzCommandMs; waitMs += 10)
                        {
                            await Task.Delay(10);
                        }

                        if (TucsonController != null)
                        {
                            // Waits for the controller's video before applying the saved view. A
                            // snapshot refresh is done only when picture-in-picture is showing and
                            // the device is not immersive.
                            await TucsonController.VideoAdded;

                            if (ZoomMapViewModel?.ShowPictureInPicture == true &&
                                DataSource?.DeviceInfo?.IsImmersive != true)
                            {
                                await ZoomMapViewModel.UpdateSnapshot(cancelToken);
                            }                            
                            
                            CellPtzHelper.PtzController.RestorePtzState(CellInfo.PreviousPtzState);
                        }
                    }
                    break;
            }

            // Runs for every status, including values that match none of the cases.
            await LinkedPtzHelper.RestoreState(CellInfo);
        }

        /// <summary>
        /// Polled to detect PTZ changes worth reporting. The first three calls after a reset return
        /// false: the counter goes 0→1→2→3, and only the fourth call is evaluated.
        /// </summary>
        public bool HasDigitalPtzStateChanged()
        {
            bool ptzStateUpdateNeeded = false;

            if (_restoringPtzState)
            {
                return false;
            }

            if (_delayDigitalPtzStateChangeCheck < 3)
            {
                _delayDigitalPtzStateChangeCheck++;
                return false;
            }

            if (_cellInfo != null)
            {
                // Entering digital mode sets a flag. The first evaluated call after leaving
                // digital mode returns true once and clears the saved state and counter.
                if (!_notifyAtDigitalPTZExit && Status == CameraPtzStatus.Digital)
                {
                    _notifyAtDigitalPTZExit = true;
                }
                else if (_notifyAtDigitalPTZExit && Status != CameraPtzStatus.Digital)
                {
                    _notifyAtDigitalPTZExit = false;
                    _cellInfo.PreviousPtzState = null;
                    _delayDigitalPtzStateChangeCheck = 0;
                    return true;
                }

                // A current status that differs from the saved one is reported as a change and
                // restarts the delay.
                if (_cellInfo.PreviousPtzStatus != (int)Status)
                {
                    _delayDigitalPtzStateChangeCheck = 0;
                    return !_restoringPtzState;
                }

                // Back in default mode, the saved state is cleared and no change is reported.
                if (Status == CameraPtzStatus.Default)
                {
                    _cellInfo.PreviousPtzStatus = (int)CameraPtzStatus.Default;
                    _cellInfo.PreviousPtzState = null;
                    return false;
                }
                else if (Status == CameraPtzStatus.Digital)
                {
                    if (null != CellPtzHelper?.PtzController)
                    {
                        if (_cellInfo?.PreviousPtzState != null)
                        {
                            double precision = Constants.SerPtzStateCollabTabPrecision;
                            var newState = CellPtzHelper?.PtzController?.GetPtzState();
                            // In digital mode, a change is reported only when a saved state exists
                            // and the controller's current state differs from it beyond the
                            // collab-tab precision.
                            ptzStateUpdateNeeded = newState != null && !SerPtzState.AlmostEqual(_cellInfo?.PreviousPtzState, newState, precision);
                        }
                    }
                }
            }

            return ptzStateUpdateNeeded;
        }

        /// <summary>
        /// Writes the current status, the PTZ state (null without a controller) and the linked mode
        /// into CellInfo. These are the fields the restore methods read.
        /// </summary>
        public void BackupPtzState()
        {
            if (null != _cellInfo)
            {
                _cellInfo.PreviousPtzStatus = (int)Status;
                _cellInfo.PreviousPtzState = CellPtzHelper?.PtzController?.GetPtzState();
                _cellInfo.IsInLinkedPtzMode = IsInLinkedPtzMode;

                if(_cellInfo.PreviousPtzState != null)
                    Log.Debug($"Backup coordinates: {_cellInfo.PreviousPtzState.ImmersiveCoordinate.X}," +
                              $"{_cellInfo.PreviousPtzState.ImmersiveCoordinate.Y}," +
                              $"{_cellInfo.PreviousPtzState.ImmersiveCoordinate.Z}");
            }
        }
        
        /// <summary>
        /// Acts only while the call-up dialog is visible. Empty argument text falls back to the
        /// dialog's text box, read on the dispatcher. Text that is not an integer, or is below 1,
        /// is ignored: "3" goes to preset 3, while "0" or "abc" does nothing.
        /// </summary>
        public override void GoToPresetFromDialog(string presetNumber = "")
        {
            if (!IsCellCallUpDialogVisible) return;

            var numberText = (presetNumber.HasValue() ? presetNumber : Dispatcher.Dispatch(() => CellCallUpDialog.cellCallUpNumberTextBox.Text));
            
            int number;
            bool isNumber = Int32.TryParse(numberText, out number);
            if (isNumber)
            {
                if (number < 1) return;

                if (OnPerformingUserPlaybackAction(UserPlaybackAction.PtzPreset))
                {
                    CellPtzHelper.PtzController.GoToPreset(number);
                }
            }
           
        }

        protected override async Task OnBeforeReloadCellContent()
        {
            // Only sequence-tab cells show a swap image before reload.
            if (!IsPartOfSequenceTab(this))
            {
                return;
            }

            var video = Element?.Video;
            var controller = TucsonController;

            // don't take capture too early...i.e. if video has been initialized and is not on an enhanced decoder
            if (video?.IsReady != true || controller?.IsDisplayedOnEnhancedDecoder != false)
            {
                return;
            }

            await Dispatcher.InvokeAsync(() =>
            {
                try
                {
                    // The stored image is refreshed only from a working stream; otherwise the last
                    // stored image is shown. Failures are logged on the dispatcher and not
                    // rethrown.
                    if (!IsStreamNonFunctional())
                    {
                        video.UpdateSwapImage();
                    }

                    video.ShowSwapImage();
                }
                catch (Exception e)
                {
                    Log.InfoException("Error showing stream swap image", e);
                }
            });
        }

        protected internal override async Task<Func<Task>> UnloadCellContentAsyncInternal(bool unloadAll)
        {
            try
            {
                // Teardown order is video, base content, stats, then unhooking and clearing the
                // controller.
                await UnloadVideoAsync();

                await base.UnloadCellContentAsyncInternal(unloadAll);

                VideoStatsViewModel.OnStreamChanged();

                var tucsonController = TucsonController;
                await UnhookTucsonController(tucsonController);
                TucsonController = null;
                // Disposal of the controller is returned to the caller rather than done here, so
                // the caller decides when it runs. With no controller, the returned function does
                // nothing.
                return tucsonController == null
                    ? (Func<Task>)(() => Task.CompletedTask)
                    : tucsonController.DisposeAsync;
            }
            catch (Exception)
            {
                // On failure the controller is disposed immediately without awaiting, and the
                // exception is rethrown.
                DisposeTucsonController().RunAsync();
                throw;
            }
            finally
            {
                // Runs on every outcome, so the cell never reports video after an unload attempt.
                HasVideo = false;
                ParentTabViewModel?.TabModeViewModel?.ParentTabViewModel?.CheckIsDirty();
            }
        }

        private async Task DeactivatePtz()
        {
            // Resets input state first: default status, PTZ input mode left, picture-in-picture,
            // joystick input and zoom-to-box all off.
            Status = CameraPtzStatus.Default;
            LeaveMode(CellInputMode.PtzInputMode);
            ZoomMapViewModel.ShowPictureInPicture = false;

            WantsJoystickOrKeyboardInput = false;
            IsZoomToBoxActive = false;
            
            // Mouse PTZ is only turned off when a mouse PTZ manager exists.
            if (_mousePtzManager != null) await _mousePtzManager.TurnOffMousePtz();

            // A stop is sent only when the controller asks for one. The flag is then set back to
            // true, so the next exit sends a stop unless something clears it again.
            if (CellPtzHelper.PtzController.ShouldSendStopOnExit)
            {
                await CellPtzHelper.Stop();
            }
            
            CellPtzHelper.PtzController.ShouldSendStopOnExit = true;

            // After restoring normal latency and deactivating the controller, a bounds-changed
            // message for this cell's Id is broadcast.
            await CellPtzHelper.SwitchVideoToNormalLatencyMode();

            CellPtzHelper.PtzController.OnDeactivate();
            ZoomMapViewModel?.StopSnapShotTimer();

            Messenger.Default.Send(new DigitalPtzBoundsChangedMessage(CellInfo.Id));
        }
    }
}
