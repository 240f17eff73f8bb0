/*
 * Runs a video cell's switch between live and playback video, builds the cell's video controller
 * and data source, saves overlay settings to the cell info, and turns physical or digital PTZ on
 * and off. SetUpDataSource fills DataSource, the data interfaces and the resolution from
 * _cellDataSourceHelper. LoadTucsonController reads the same helper to build a TucsonController
 * from a chosen play parameter, and OnVideoLoaded waits for that controller's first video before
 * it restores audio. The toggle commands pick their branch from the shared pair of Status and
 * WantsJoystickOrKeyboardInput. The user-facing commands first ask OnPerformingUserPlaybackAction
 * and stop when it returns false.
 */
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Interfaces.Devices;
using Dranetia.Phoenix.UI.Cell.Ptz;
using Dranetia.Phoenix.UI.Cell.Ptz.Mouse;
using Dranetia.Phoenix.UI.Core.Exceptions;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Tucson.Controls;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using System;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Threading.Tasks;
using Dranetia.Phoenix.UI.Tucson.Extensions;
using Dranetia.Phoenix.UI.Util;

namespace Dranetia.Phoenix.UI.Cell
{
    partial class VideoCellViewModelBase
    {
        /// <summary>
        /// Has three cases, all gated by PlaybackPermission. In playback with input focus it goes
        /// live and leaves playback mode. In playback without focus it only takes the focus back.
        /// In any other state it enters playback.
        /// </summary>
        public async Task PlaybackToggleAsync()
        {
            if (PlaybackPermission)
            {
                if (IsPlaybackMode() == true && WantsJoystickOrKeyboardInput == true)
                {
                    // When the action is refused, the cell stays in playback and no mode or timer
                    // changes.
                    if (!OnPerformingUserPlaybackAction(UserPlaybackAction.GoLive))
                    {
                        return;
                    }

                    // The collaboration notice is sent after GoLive finishes, whether it succeeded
                    // or failed. If there is no playback manager, nothing is awaited and no notice is sent.
                    await (GetCurrentPlaybackManager()?.GoLive(true).ContinueWith(task =>
                    {
                        CollaborationWatcher.OnCollaborationAction("PlaybackToggleAsync");
                    }) ?? Task.CompletedTask);

                    // Runs only after the GoLive task, and its notice, have finished.
                    LeaveMode(CellInputMode.PlaybackInputMode);

                    // Stopping and then starting restarts the leave countdown from zero instead of
                    // letting an earlier countdown run on.
                    StopHideHoverControlsOnLeaveTimer();
                    StartHideHoverControlsOnLeaveTimer();

                    StopHideHoverControlsOnQuiescenceTimer();
                    StopShowHoverControlsTimer();
                    IsCellHoverControlsVisible = false;
                    // Raised explicitly, so bindings read IsCellVcrControlsVisible again after the
                    // mode and hover state change.
                    NotifyPropertyChanged(nameof(IsCellVcrControlsVisible));
                }
                else if (IsPlaybackMode() == true && WantsJoystickOrKeyboardInput == false)
                {
                    // Playback is already active here but the cell lacks input focus: it takes
                    // focus back and leaves navigation mode, and the stream is not touched.
                    WantsJoystickOrKeyboardInput = true;
                    LeaveMode(CellInputMode.NavigationInputMode);
                }
                else
                {
                    await EnterPlaybackAsync();
                }
            }
        }
        /// <summary>
        /// Playback is entered by pausing the current playback manager, then taking input focus and
        /// entering playback input mode. It does nothing if playback mode is already on or
        /// permission is missing.
        /// </summary>
        public async Task EnterPlaybackAsync()
        {
            if (PlaybackPermission && !IsPlaybackMode())
            {
                if (!OnPerformingUserPlaybackAction(UserPlaybackAction.Pause))
                {
                    return;
                }

                // The collaboration notice is sent after Pause finishes, whether it succeeded or
                // failed. With no playback manager, nothing is awaited and no notice is sent.
                await (GetCurrentPlaybackManager()?.Pause(true).ContinueWith(task =>
                {
                    CollaborationWatcher.OnCollaborationAction("EnterPlaybackAsync");
                }) ?? Task.CompletedTask);

                WantsJoystickOrKeyboardInput = true;

                EnterMode(CellInputMode.PlaybackInputMode);

                // Hover controls show at once. Of the three timers, only the quiescence timer is
                // left running, after a restart, so the controls hide after inactivity rather than
                // when the pointer leaves.
                IsCellHoverControlsVisible = true;
                StopHideHoverControlsOnLeaveTimer();
                StopShowHoverControlsTimer();
                StopHideHoverControlsOnQuiescenceTimer();
                StartHideHoverControlsOnQuiescenceTimer();
            }
        }

        public void ShowDatePicker()
        {
            JumpToJoystickHandler.ToggleJumpToTimePopup();
        }

        public ISerPhxUserPreferences UserPreferences
        {
            get
            {
                // The null-forgiving operators only silence compiler warnings; a null
                // _workspaceManager still throws NullReferenceException here.
                return _workspaceManager!.UserPreferences!;
            }
        }

        /// <summary>
        /// The overlay is hidden together with the hover controls, unless the camera name and date
        /// stamp must stay on screen. A one-second request for the Eighth refresh rate follows in
        /// both cases.
        /// </summary>
        private void HideCellHoverControls()
        {
            IsCellHoverControlsVisible = false;
            if (!ShowCameraNameAndDateStamp)
            {
                SetOverlayVisibility(false);
            }
            UseHigherRefreshRateForTime(TimeSpan.FromSeconds(1), Tucson.SourceManagers.RefreshRate.Eighth);
        }

        private void ExecuteCellMouseLeftButtonDownCommand(System.Windows.Input.MouseButtonEventArgs eventArgs)
        {
            // Copying the field to a local means the null check and the call use the same
            // instance, even if the field is reassigned in between.
            MousePtzManager mousePtz = _mousePtzManager;
            if (mousePtz == null)
            {
                return;
            }

            // The returned task is not awaited here; it is passed to RunAsync, so this command
            // handler returns without waiting for the PTZ handling.
            mousePtz.OnMouseLeftButtonDown(eventArgs).RunAsync();
        }

        /// <summary>
        /// Because this is async void, an exception from OnMouseLeftButtonUp cannot be observed by
        /// the caller. A null manager yields a completed task and nothing happens.
        /// </summary>
        protected async void ExecutePtzMouseLeftButtonUpCommand(System.Windows.Input.MouseEventArgs e)
        {
            Log.Debug("Left Button up");
            await (_mousePtzManager?.OnMouseLeftButtonUp(e) ?? Task.CompletedTask);
        }

        /// <summary>
        /// Initial play parameter for a controller that is being built. A value set before
        /// LoadTucsonController is kept when the cell is not synced, and it is cleared to null once
        /// the controller exists.
        /// </summary>
        public PlayParameter? AddVideoPlayParameter { get; set; }

        /// <summary>
        /// Has two paths. When a controller already exists it is only pointed at the monitored
        /// element. Otherwise a new controller is built with a play parameter, audio player and
        /// video configuration. With no ElementCreationMonitor, neither path runs.
        /// </summary>
        protected async Task LoadTucsonController()
        {
            if (ElementCreationMonitor == null)
            {
                return;
            }

            // Marks the monitor as created for the current element the first time one is present.
            if (Element != null && !ElementCreationMonitor.IsCreated)
            {
                ElementCreationMonitor.OnCreated(this.Element);
            }

            this.UpdateOverlayVisibility(null);
            if (TucsonController != null)
            {
                TucsonController.SwitchElement(ElementCreationMonitor);
            }
            else
            {
                // The flag is true only while IsLoading is assigned, so code that reacts to that
                // assignment can tell that a data source change caused it.
                _isChangingDataSource = true;
                IsLoading = true;
                _isChangingDataSource = false;

                // Sync candidates are taken in order: the sync manager's parameter, then the
                // cell's saved sync state. Example: the cell is in a sync group, the manager
                // returns null and SyncPlaybackState is null, so the parameter stays null and the
                // non-sync initial parameter below is used.
                if (this.CellInfo!.IsInSyncGroup || (_syncPlaybackManager?.IsAutoSyncModeEnabled == true))
                {
                    var playParameter = _syncPlaybackManager?.GetSyncPlayParameter();
                    playParameter ??= this.CellInfo.SyncPlaybackState?.PlayParameter;
                    AddVideoPlayParameter = playParameter;

                    Log.Debug($"Setting initial SYNC play parameter to {AddVideoPlayParameter}.");
                }
                if (AddVideoPlayParameter == null)
                {
                    AddVideoPlayParameter = this.CellInfo.GetInitialPlayParameter();

                    Log.Debug($"Setting initial NON-SYNC play parameter to {AddVideoPlayParameter}.");
                }

                // The audio player is passed only when the cell has audio; otherwise the
                // controller gets null.
                IAudioPlayer? audioPlayer = null;
                if (AudioViewModel != null && AudioViewModel.HasAudio)
                {
                    audioPlayer = _audioPlayer;
                }

                if (ParentTabViewModel?.CurrentLayout != null)
                {
                    // Without a current layout, _forceDowngradedStream keeps whatever value it had
                    // before.
                    _forceDowngradedStream = this.ShouldForceDowngradedStream(ParentTabViewModel.CurrentLayout);
                }

                VideoConfiguration? videoConfiguration = null;
                // A missing data source is logged, not thrown. The controller is then built with a
                // null configuration, and the aspect ratio falls back to Aware.
                try
                {
                    // Every advanced-analytics flag needs the license and the matching overlay
                    // availability. Bounding boxes are the one exception: ONVIF analytics can
                    // replace the license for them.
                    videoConfiguration = _cellDataSourceHelper!.GetVideoConfiguration(
                        ParentTabViewModel,
                        VideoRotation,
                        _forceDowngradedStream,
                        this.UserPreferences,
                        ShowSimpleMotionOverlay,
                        ShowAnalyticsDrawingDataOverlay,
                        ShowLatencyMeasurementTool,
                        IsAdvancedAnalyticsLicensed && IsAdvancedAnalyticsZoneOverlaysAvailable &&
                        ShowAdvancedAnalyticsActiveOverlays,
                        (IsAdvancedAnalyticsLicensed && IsAdvancedAnalyticsZoneOverlaysAvailable &&
                         ShowAdvancedAnalyticsBoundingBoxes) ||
                        (HasOnvifAnalytics && IsAdvancedAnalyticsZoneOverlaysAvailable &&
                         ShowAdvancedAnalyticsBoundingBoxes),
                        IsAdvancedAnalyticsLicensed && IsAdvancedAnalyticsZoneOverlaysAvailable &&
                        ShowAdvancedAnalyticsDetectionZones,
                        IsAdvancedAnalyticsLicensed && IsAdvancedAnalyticsCounterOverlaysAvailable &&
                        ShowAdvancedAnalyticsCountingLines,
                        IsAdvancedAnalyticsLicensed && IsAdvancedAnalyticsCounterOverlaysAvailable &&
                        ShowAdvancedAnalyticsCountingLineCounts);
                }
                catch (DataSourceNotFoundException ex)
                {
                    Log.DebugException(ex);
                }

                TucsonController = await _tucsonControllerFactory.Create(
                    ElementCreationMonitor!,
                    _cellDataSourceHelper.SelectedDataInterfaces,
                    _cellDataSourceHelper.DataSource?.MetadataDataSource,
                    AddVideoPlayParameter,
                    this,
                    audioPlayer,
                    videoConfiguration);

                VideoAspectRatio = videoConfiguration?.AspectRatioMode ?? VideoAspectRatioMode.Aware;

                // The spinner shows while loading or while rebuffering blocks playback.
                await TucsonController.ShowHideSpinner(IsLoading || IsBlockedForRebuffering);

                // The cell joins the sync group when auto-sync is enabled, or when the cell info
                // asks to rejoin or is already a group member.
                if ((TucsonController != null && _syncPlaybackManager != null && _syncPlaybackManager.IsAutoSyncModeEnabled) ||
                    (this.CellInfo != null && (this.CellInfo.RejoinSync || this.CellInfo.IsInSyncGroup)))
                {
                    TucsonController.JoinSyncPlaybackGroup();
                }

                // Cleared so that a later build without sync does not reuse this parameter as its
                // preset.
                AddVideoPlayParameter = null;

                IPlaybackManager? currentPlaybackManager = CellPlaybackHelper.GetCurrentPlaybackManager();
                if (currentPlaybackManager != null)
                {
                    // The permission notice matches the VCR mode of the current playback manager,
                    // when there is one.
                    SetVideoPermissionNotification(currentPlaybackManager.CurrentVcrMode);
                }

                if (this.SnapshotViewModel != null)
                {
                    // One Snapshotter is shared by the snapshot view model and the zoom map, so
                    // both capture from the controller just created.
                    var snapshotter = new Snapshotter(TucsonController, _workspaceManager!.UserPreferences!);
                    this.SnapshotViewModel.Initialize(this.PlaybackManager, this.DataSource, snapshotter,
                        _workspaceManager, this, _modalDialogService!);
                    this.ZoomMapViewModel.Snapshotter = snapshotter;
                }
                this.PixelSearchViewModel.OnVideoCellChanged();
            }
        }

        /// <summary>
        /// Falls back to Auto, with a warning, when the cell has no parent tab.
        /// </summary>
        private VideoQuality GetVideoQuality()
        {
            var type = VideoQuality.Auto;
            if (ParentTabViewModel == null)
            {
                Log.Warn("ParentTabViewModel is null, cannot get VideoQuality.");
            }
            else
            {
                type = ParentTabViewModel.VideoQuality;
            }

            return type;
        }

        public VideoRotation VideoRotation
        {
            get
            {
                // The rotation is stored as an int. A value that matches no defined VideoRotation
                // member, or a missing CellInfo, reads as Normal.
                if (this.CellInfo != null && Enum.IsDefined(typeof(VideoRotation), this.CellInfo.VideoRotation))
                {
                    return (VideoRotation)this.CellInfo.VideoRotation;
                }
                return VideoRotation.Normal;
            }

            // Without CellInfo the value is dropped, yet the notifications still fire and the
            // getter keeps returning Normal.
            set
            {
                if (this.CellInfo != null)
                {
                    this.CellInfo.VideoRotation = (int)value;
                }
                // Set before the change notification, so whatever handles that notification can
                // read which property caused it.
                CollaborationWatcher.ChangeOriginator = nameof(VideoRotation);
                NotifyPropertyChanged(nameof(VideoRotation));
                OnVideoCellChange(-1);
            }
        }
        public bool ShowSimpleMotionOverlay
        {
            // Reads false when there is no CellInfo. The setter updates the live controller first
            // and then saves the flag in the cell info; the next two flags work the same way.
            get => this.CellInfo?.ShowSimpleMotionOverlay ?? false;
            set
            {
                TucsonController?.ShowSimpleMotionOverlay(value);
                if (this.CellInfo != null)
                {
                    this.CellInfo.ShowSimpleMotionOverlay = value;
                }
                CollaborationWatcher.ChangeOriginator = nameof(ShowSimpleMotionOverlay);
                NotifyPropertyChanged(nameof(ShowSimpleMotionOverlay));
            }
        }
        public bool ShowAnalyticsDrawingDataOverlay
        {
            get => this.CellInfo?.ShowAnalyticsDrawingDataOverlay ?? false;
            set
            {
                TucsonController?.ShowAnalyticsDrawingDataOverlay(value);
                if (this.CellInfo != null)
                {
                    this.CellInfo.ShowAnalyticsDrawingDataOverlay = value;
                }
                CollaborationWatcher.ChangeOriginator = nameof(ShowAnalyticsDrawingDataOverlay);
                NotifyPropertyChanged(nameof(ShowAnalyticsDrawingDataOverlay));
            }
        }
        public bool ShowLatencyMeasurementTool
        {
            get => this.CellInfo?.ShowLatencyMeasurementTool ?? false;
            set
            {
                TucsonController?.ShowLatencyMeasurementTool(value);
                if (this.CellInfo != null)
                {
                    this.CellInfo.ShowLatencyMeasurementTool = value;
                }
                CollaborationWatcher.ChangeOriginator = nameof(ShowLatencyMeasurementTool);
                NotifyPropertyChanged(nameof(ShowLatencyMeasurementTool));
            }
        }
        public bool ShowVideoStatsOverlay
        {
            // Derived from the stats view model's visibility. Setting false uses Hidden, which in
            // WPF still reserves layout space, unlike Collapsed.
            get => VideoStatsViewModel.Visibility == System.Windows.Visibility.Visible;

            set
            {
                VideoStatsViewModel.Visibility = value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;

                UpdateRefreshRate();
                NotifyPropertyChanged(nameof(ShowVideoStatsOverlay));

                // Asks the element's overlay to redraw with the new stats visibility.
                Element?.Overlay.OnUpdateRequested(this);
            }
        }


        /// <summary>
        /// Returns true whenever data source state was assigned, including the not-found fallbacks.
        /// It returns false only on ArgumentException, which leaves the previous state in place.
        /// </summary>
        protected async Task<bool> SetUpDataSource(bool forceRefresh)
        {
            try
            {
                // Captured before the helper runs, so the loading decision below can compare the
                // old interface with the new one.
                var previousDataInterface = DataInterface;
                var videoQuality = GetVideoQuality();
                Log.Debug($"previous interface = {DataInterface} quality = {videoQuality}");

                await _cellDataSourceHelper!.SetUpDataSource(this.CellInfo!.DataSourceID, videoQuality,
                    this.CellInfo.DataStorageSource, forceRefresh);

                DataSource = _cellDataSourceHelper.DataSource;
                DataInterface = _cellDataSourceHelper.PrimaryDataInterface;
                SecondaryDataInterface = _cellDataSourceHelper.SecondaryDataInterface;
                VideoResolution = _cellDataSourceHelper.GetResolution();
                // Double division: 1920 by 1080 gives about 1.78. A zero height gives infinity or
                // NaN rather than an exception.
                SourceVideoAspectRatio = VideoResolution.Width / VideoResolution.Height;

                _isChangingDataSource = true;
                // Loading is flagged only when the primary interface actually changed; a forced
                // refresh that returns the same interface sets IsLoading to false.
                IsLoading = DataInterface != previousDataInterface;
                _isChangingDataSource = false;

                return true;
            }
            catch (ArgumentException ex)
            {
                Log.DebugException(ex);
            }
            catch (DataSourceNotFoundException ex)
            {
                Log.DebugException(ex);
                // An unknown data source becomes a NullDataSource with both interfaces cleared,
                // and this still counts as success.
                DataSource = new NullDataSource();
                DataInterface = null;
                SecondaryDataInterface = null;
                return true;
            }
            catch (DataInterfaceNotFoundException ex)
            {
                // The data source is kept but both interfaces are cleared, and a stream error
                // message is shown instead of video.
                DataSource = _cellDataSourceHelper!.DataSource;
                DataInterface = SecondaryDataInterface = null;
                Log.DebugException(ex);
                this.StreamErrorMessage = new AdHocStreamErrorMessage(StreamError.DataSourceInterfaceNotFound);
                return true;
            }

            return false;
        }

        protected virtual async Task OnVideoLoaded(System.Threading.CancellationToken loadSequenceToken)
        {
            if (TucsonController == null)
            {
                return;
            }

            // Need to make sure this completes before the rest of this method to ensure we've actually
            // received and decoded some video. If we rely on the callback come back into the wrapper,
            // we'll be sitting around until our timeout is reached.
            try
            {
                // A timeout is logged and then rethrown, so the caller's load fails and nothing
                // below runs.
                await TucsonController.VideoAdded.TimeoutAfter(LOAD_TIMEOUT);
            }
            catch (TimeoutException)
            {
                Log.Error($"Timed out waiting for VideoAdded task. This usually indicates the video was added to the decoder, " +
                    $"but has not started displaying frames", null);
                throw;
            }

            // We added the video  and potentially waited until it is actually loaded and ready to be displayed. 
            // We can check again after awaiting VideoAdded, to make sure we were not cancelled during that window. 
            if (loadSequenceToken.IsCancellationRequested)
            {
                // Marks the load as cancelled and skips audio and streaming-state updates.
                IsCancelled = true;
            }
            else
            {
                if (AudioViewModel!.HasAudio)
                {
                    try
                    {
                        // Audio failures are logged and swallowed so they cannot fail a video load
                        // that has already succeeded.
                        await RestoreAudio(loadSequenceToken);
                    }
                    catch (Exception ex)
                    {
                        Log.DebugException(ex);
                    }
                }

                // Audio restoration is done. Check again for cancellation.
                if (loadSequenceToken.IsCancellationRequested)
                {
                    IsCancelled = true;
                    return;
                }

                // Compared by reference with the shared no-error instance; the streaming state
                // changes only when no stream error has been recorded.
                if (StreamErrorMessage == NoErrorStreamMessage.Instance)
                {
                    StreamingStateChanged(false);
                }

                if (this.IsPlaybackMode())
                {
                    // Playback loads turn full view on.
                    IsFullViewEnabled = true;
                }
            }
        }

        public Task RestoreAudio(System.Threading.CancellationToken cancelToken)
        {
            if (TucsonController != null)
            {
                // Audio resumes from the play parameter the controller last requested; without a
                // controller a completed task is returned.
                return AudioViewModel!.Restore(TucsonController.PlaybackController.LastRequestedPlayParameter, cancelToken);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Disconnect order: ask permission, mark disconnecting, restore a maximized cell, leave
        /// sync, clear desktop content, clean up audio, then request close.
        /// </summary>
        public override async Task ExecuteDisconnectCommand()
        {
            if (!OnPerformingUserPlaybackAction(UserPlaybackAction.DisconnectingCell))
            {
                return;
            }

            _disconnecting = true;
            IsCellHoverControlsVisible = false;
            if (IsMaximizedCellActivated)
            {
                MaximizeCell(false);
            }

            // Must leave Sync Playback group before setting this.DataSource = new NullDataSource();
            LeaveSyncPlaybackGroup();

            try
            {
                // Only desktop content is unloaded and stripped of its data source here; for other
                // content types the same try block only cleans up audio.
                if (this.CellInfo!.ContentType == CellContentType.DesktopContent)
                {
                    TucsonController?.RemoveAllOverlays();
                    SetOverlayVisibility(false);
                    await UnloadCellContentAsync(false);
                    this.CellInfo.DataSourceID = string.Empty;
                    DataSource = new NullDataSource();
                    DataInterface = null;
                    SecondaryDataInterface = null;
                    UpdateOverlayVisibility(false);
                }

                // Errors from unloading or audio cleanup are logged, and the close request below
                // still runs.
                AudioViewModel?.Cleanup();
            }
            catch (Exception ex)
            {
                Log.Error("Error disconnecting.", ex);
            }

            // The close request is skipped when a plugin is present.
            if (!HasPlugin)
            {
                await _shutdownManager!.RequestClose(this);
            }
        }

        private bool CanExecutePtzCommand()
        {
            bool canExecute = true;
            if (DataSource == null || !DataSource.IsOnline || DataSource.DeviceInfo.DeviceType != StreamingDeviceType.Video)
            {
                // always false if no selected data source
                // it should not be offline
                // it should be a video device
                canExecute = false;
            }
            else if (CellPlaybackHelper.IsSyncPlaybackActive() || CellPlaybackHelper.IsSinglePlaybackActive())
            {
                // always false while playback is active
                canExecute = false;
            }
            else if (IsStreamNonFunctional())
            {
                // always false if the stream is not functional
                canExecute = false;
            }
            else if (PixelSearchViewModel.IsEnabled)
            {
                // PTZ is also refused while pixel search is enabled.
                canExecute = false;
            }

            return canExecute;
        }

        private bool CanExecuteLockPtzCommand()
        {
            bool canExecute = false;

            // Lock needs physical PTZ and a camera that can lock. A null helper or controller
            // throws here instead of returning false.
            if (Status == CameraPtzStatus.Physical && CellPtzHelper!.PtzController!.Lock.CameraCanLock)
            {
                canExecute = true;
            }
            return canExecute;
        }

        /// <summary>
        /// Runs as a toggle. Active and focused physical PTZ is turned off, active but unfocused
        /// PTZ gets focus back, and digital PTZ outside playback is turned off before physical PTZ
        /// starts. The early returns skip OnActivate and the mouse cursor refresh at the end.
        /// </summary>
        public virtual async void ExecuteActivatePtzCommand()
        {
            if (!OnPerformingUserPlaybackAction(UserPlaybackAction.ActivatingPtz))
            {
                return;
            }

            var isSwitchedFromDigitalToPhysicalPtz = false;

            // Deactivate ptz if physical ptz is already active
            if (Status == CameraPtzStatus.Physical && WantsJoystickOrKeyboardInput)
            {
                await DeactivatePtz();
                return;
            }
            // Activate ptz if physical ptz is active but out of focus
            else if (Status == CameraPtzStatus.Physical && !WantsJoystickOrKeyboardInput)
            {
                WantsJoystickOrKeyboardInput = true;
                EnterMode(CellInputMode.PtzInputMode);
                return;
            }
            // Else if physical ptz not active, is digital ptz active - disable it and activate physical ptz.
            else if (Status == CameraPtzStatus.Digital && DataSource!.IsPTZ && !IsPlaybackSet())
            {
                Status = CameraPtzStatus.Off;
                ZoomMapViewModel.ShowPictureInPicture = false;
                isSwitchedFromDigitalToPhysicalPtz = true;
                AdjustPtzButtonsVisibility();
            }
            if (DataSource != null && DataSource.IsPTZ)
            {
                // The primary controller is switched in before the check, so the checks below
                // apply to that controller.
                await CellPtzHelper!.SwitchToPrimaryPtzController(DataSource);
                if (CanExecutePtzCommand())
                {
                    try
                    {
                        // If we connect to a camera with both physical and digital controls available but in which there is no
                        // physical PTZ control (true for certain 3rd party cameras) we will somehow end up here and the following
                        // if statement will ensure PTZ stays off.
                        if (CellPtzHelper!.PtzController is NullPtzController)
                        {
                            Status = CameraPtzStatus.Off;
                            WantsJoystickOrKeyboardInput = false;
                        }
                        else
                        {
                            WantsJoystickOrKeyboardInput = true;

                            Status = CameraPtzStatus.Physical;
                            EnterMode(CellInputMode.PtzInputMode);
                            // Low-latency mode is used when the preference is true or when
                            // UserPreferences returns null.
                            if (UserPreferences?.SwitchToLowLatencyModeForPtzInput ?? true)
                            {
                                await CellPtzHelper.SwitchVideoToLowLatencyMode();
                            }
                        }

                        // Status has just changed, and lock availability depends on it.
                        LockPtzCommand.RaiseCanExecuteChanged();
                    }
                    catch (Exception ex)
                    {
                        Log.DebugException(ex);

                        // Make sure timer is not stopped
                        CellPtzHelper.PtzController?.Zoom?.StopCurrentZoomUpdate();

                        // Allow retry on failure of updates being enabled.
                        CellPtzHelper.PtzController!.Zoom.ZoomUpdatesEnabled = false;
                        // A failed activation leaves PTZ off and releases input focus.
                        Status = CameraPtzStatus.Off;
                        WantsJoystickOrKeyboardInput = false;
                    }
                }
                else if (IsPlaybackSet() && !isSwitchedFromDigitalToPhysicalPtz)
                {
                    ExecuteActivateDigitalPtzCommand();
                }
            }
            // Runs on success, on failure and for non-PTZ sources alike; a null helper or
            // controller throws here.
            CellPtzHelper!.PtzController!.OnActivate();

            if (DataSource != null)
            {
                _mousePtzManager?.AdjustCapabilitiesFor(DataSource);
            }
            _mousePtzManager?.RefreshCursor();
        }

        private async Task ExecuteZoomToBoxCommand(Dranetia.Phoenix.Interfaces.Ptz.ZoomToBoxData zoomData)
        {
            try
            {
                // The rotation enum is passed as its int value; failures are logged as warnings
                // and not rethrown.
                await CellPtzHelper.PtzController.Zoom.ZoomToBox(zoomData, (int)VideoRotation);
            }
            catch (Exception ex)
            {
                Log.WarnException("ZoomToBox failed", ex);
            }
        }

        private bool CanExecuteZoomToBoxCommand(object data)
        {
            // False without a data interface, or when the helper, controller or zoom is null.
            return (DataInterface == null) ? false : CellPtzHelper?.PtzController?.Zoom?.IsZoomToBoxAvailable == true;
        }

        public bool IsZoomToBoxActive
        {
            get { return _isZoomToBoxActive; }
            set
            {
                // The cursor is updated only when Set reports a real change of value.
                if (Set(ref _isZoomToBoxActive, value))
                {
                    // Change cursor based on ZoomToBox active or not.
                    SetMouseCursor();
                }
            }
        }

        public System.Windows.Size VideoResolution
        {
            get => _videoResolution;
            set => Set(ref _videoResolution, value);
        }

        public double SourceVideoAspectRatio
        {
            get => _sourceVideoAspectRatio;
            set => Set(ref _sourceVideoAspectRatio, value);
        }

        private bool CanActivateDigitalPtz()
        {
            // Digital PTZ is blocked while pixel search is enabled or when the immersive cell
            // layout rules it out.
            return !PixelSearchViewModel.IsEnabled && !DoesImmersiveCellLayoutPreventDigitalPtz();
        }

        /// <summary>
        /// Follows the physical command's toggle pattern: focused digital PTZ is turned off and
        /// focus goes back to the parent window; unfocused digital PTZ is refocused; otherwise the
        /// secondary controller is switched in and digital PTZ starts.
        /// </summary>
        public virtual async void ExecuteActivateDigitalPtzCommand()
        {
            if (!OnPerformingUserPlaybackAction(UserPlaybackAction.ActivatingDigitalPtz) || !CanActivateDigitalPtz())
            {
                return;
            }
            // Deactivate digital Ptz if digital ptz  is already active
            if (Status == CameraPtzStatus.Digital && WantsJoystickOrKeyboardInput)
            {
                await DeactivateDigitalPtz();
                if (ParentDetail != null)
                {
                    // The focus call is queued on the dispatcher and not awaited.
                    Dispatcher.InvokeAsync(() => ParentDetail?.ParentWindow.Focus()).RunAsync();
                }
                return;
            }
            // Activate digital ptz if digital ptz is active but out of focus
            else if (Status == CameraPtzStatus.Digital && !WantsJoystickOrKeyboardInput)
            {
                WantsJoystickOrKeyboardInput = true;
                EnterMode(CellInputMode.PtzInputMode);
                return;
            }
            // Else if physical ptz is active - disable it and activate digital ptz.
            else if (Status == CameraPtzStatus.Physical || (DataSource != null && DataSource.IsPTZ))
            {
                await CellPtzHelper!.SwitchToSecondaryPtzController(DataSource);
                SetPtzButtonsVisibility(false, true);
            }
            // A stream that does not work stops here, after any controller switch but before
            // Status changes, and OnActivate is skipped.
            if (IsStreamNonFunctional())
            {
                return;
            }

            try
            {
                if (DataSource != null)
                {
                    if (DataSource.DeviceInfo.IsImmersive)
                    {
                        // pips are hidden already for immersive cameras, but we don't need 
                        // pips at all for immersive cameras.
                        ZoomMapViewModel.ShowPictureInPicture = false;
                    }
                    else
                    {
                        ZoomMapViewModel.StartSnapShotTimer();
                        ZoomMapViewModel.ShowPictureInPicture = true;
                    }

                    // Initialize is not awaited, so Status becomes Digital before initialization
                    // finishes.
                    CellPtzHelper.PtzController!.Initialize().RunAsync();
                    WantsJoystickOrKeyboardInput = true;
                    Status = CameraPtzStatus.Digital;

                    EnterMode(CellInputMode.PtzInputMode);
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
            CellPtzHelper!.PtzController!.OnActivate();
            if (DataSource != null)
            {
                _mousePtzManager?.AdjustCapabilitiesFor(DataSource);
            }
            _mousePtzManager?.RefreshCursor();
        }

        internal override void MaximizeCell(bool isUserAction = true, bool calledFromControlOrder = false)
        {
            // Any open jump-to popup is closed before the base class maximizes or restores the
            // cell.
            _cellVcrControlsViewModel?.CloseJumpToPopup();
            base.MaximizeCell(isUserAction);
        }

        /// <summary>
        /// Each status change also refreshes the refresh rate and the advanced analytics helper.
        /// </summary>
        protected override void OnStatusChanged()
        {
            base.OnStatusChanged();
            UpdateRefreshRate();

            UpdateVideoCellAdvancedAnalyticsHelper();
        }

        /// <summary>
        /// Maps the remote input mode onto Status. Digital mode also turns on picture-in-picture
        /// and full view for non-immersive cameras when picture-in-picture is off.
        /// </summary>
        public override MonitorCellInputMode RemoteControlInputMode
        {
            get => base.RemoteControlInputMode;
            protected set
            {
                base.RemoteControlInputMode = value;

                if (RemoteControlInputMode == MonitorCellInputMode.Physical)
                {
                    Status = CameraPtzStatus.Physical;
                }
                else if (RemoteControlInputMode == MonitorCellInputMode.Digital)
                {
                    Status = CameraPtzStatus.Digital;
                    if (DataSource?.DeviceInfo?.IsImmersive != true && !ZoomMapViewModel.ShowPictureInPicture)
                    {
                        IsFullViewEnabled = true;
                        ZoomMapViewModel.StartSnapShotTimer();
                        ZoomMapViewModel.ShowPictureInPicture = true;
                    }
                }
                else
                {
                    var ptzState = CellPtzHelper.PtzController.GetPtzState();
                    // Any other mode resets digital PTZ only when there is no PTZ state or the
                    // crop has a zero width or height. For example, a crop of 0 by 480 turns PTZ
                    // off, while a nonzero crop leaves Status unchanged.
                    if (ptzState == null || ptzState.CropBounds.Width == 0 || ptzState.CropBounds.Height == 0)
                    {
                        // Reset digital ptz
                        Status = CameraPtzStatus.Off;
                        ZoomMapViewModel.ShowPictureInPicture = false;
                        ZoomMapViewModel.StopSnapShotTimer();
                    }
                }
            }
        }
    }
}
