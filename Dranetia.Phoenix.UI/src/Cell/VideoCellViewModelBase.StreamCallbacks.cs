/*
 * Handles the video cell's stream callbacks, loading state, hover-control timers and sync playback
 * group actions. Stream events from the Tucson controller (output shown, warnings, degradation,
 * errors, buffering) update IsLoading, StreamErrorMessage and the active playback manager. Errors
 * are interpreted as live or playback errors, and recoverable ones are handed to a
 * StreamErrorHandler. IsLoading is applied through _isLoadingDelayer and can be held true by
 * ref-counted sticky-loading tokens. Mouse enter, move and leave drive three hover timers and the
 * mouse PTZ manager, while join and leave requests for sync groups go out as Messenger messages
 * scoped to the tab token.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Google.Protobuf;
using GongSolutions.Wpf.DragDrop;
using GongSolutions.Wpf.DragDrop.Utilities;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using NodaTime;
using NodaTime.Extensions;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.DataTypes;
using Dranetia.Phoenix.DataTypes.Extensions;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.Interfaces.Dimensions;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.Maps;
using Dranetia.Phoenix.Services;
using Dranetia.Phoenix.UI;
using Dranetia.Phoenix.UI.Cell.Analytics;
using Dranetia.Phoenix.UI.Cell.Helpers;
using Dranetia.Phoenix.UI.Cell.Models;
using Dranetia.Phoenix.UI.Cell.Notification;
using Dranetia.Phoenix.UI.Cell.Plugin;
using Dranetia.Phoenix.UI.Cell.Ptz;
using Dranetia.Phoenix.UI.Cell.Ptz.Mouse;
using Dranetia.Phoenix.UI.Dialogs;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Playback;
using Dranetia.Phoenix.UI.Playback.Clips;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.SyncPlayback;
using Dranetia.Phoenix.UI.Tucson.Controls;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Tucson.Core.Messages;
using Dranetia.Phoenix.UI.Tucson.Core.Recovery;
using Dranetia.Phoenix.UI.Tucson.Extensions;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Shutdown;
using Button = System.Windows.Controls.Button;
using Grid = System.Windows.Controls.Grid;
using Orientation = System.Windows.Controls.Orientation;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Cell
{
    /// <summary>  
    /// A VideoCellViewModelBase communicates data, events and commands between view models (see MVVM) 
    /// </summary>
    public partial class VideoCellViewModelBase : CellViewModelBase, ICanPtz, ICanMousePtz, IHaveTucsonController, IHaveSize, ICanDoPlayback
    {
        /*
        ==========================================================================================
         PTZ management
        ==========================================================================================
        */   
        #region PTZ
        private async Task DeactivateDigitalPtz()
        {
            // Returns the cell to full view. Each step is awaited in turn, so the PTZ controller
            // is deactivated only after the home preset and stop calls finish, and mouse PTZ is
            // turned off before the PTZ input mode is left.
            Status = CameraPtzStatus.FullView;

            ZoomMapViewModel.ShowPictureInPicture = false;
            ZoomMapViewModel.StopSnapShotTimer();
            await CellPtzHelper.GoToPtzHomePreset();
            await CellPtzHelper.Stop();
            CellPtzHelper.PtzController.OnDeactivate();
            await _mousePtzManager.TurnOffMousePtz();
            LeaveMode(CellInputMode.PtzInputMode);
            // In playback mode the joystick or keyboard flag is left as it is; it is cleared only
            // outside playback.
            if (!IsPlaybackMode())
            {
                WantsJoystickOrKeyboardInput = false;
            }

            // Focus goes back to the parent window on the dispatcher; the step is skipped when
            // there is no detail or no window.
            if (ParentDetail?.ParentWindow != null)
            {
                Dispatcher.Dispatch(() => { return ParentDetail.ParentWindow.Focus(); });
            }

            // The message carries the cell id, so receivers can tell which cell's digital PTZ
            // bounds changed.
            Messenger.Default.Send(new DigitalPtzBoundsChangedMessage(CellInfo.Id));
        }


        #endregion
        /*
            ==========================================================================================
            Dispose management
            ==========================================================================================
        */
        #region Disposal

        private async Task DisposeTucsonController()
        {
            // The controller is copied to a local, so unhooking and disposing act on the same
            // instance even if the property changes during the await. Disposal is started without
            // being awaited.
            var tucsonController = TucsonController;
            await UnhookTucsonController(tucsonController);

            tucsonController?.DisposeAsync().RunAsync();
            TucsonController = null;
        }

        private async Task UnhookTucsonController(ITucsonController tucsonController)
        {
            if (tucsonController != null)
            {
                // The handler is removed before Stop, so property changes raised while stopping no
                // longer reach this cell. A failing Stop is logged at debug level and swallowed so
                // teardown continues.
                tucsonController.PropertyChanged -= TucsonController_PropertyChanged;
                try
                {
                    await tucsonController.Stop();
                }
                catch (Exception e)
                {
                    Log.DebugException(e);
                }
            }
        }

        /// <summary>
        ///     Cleans this object up before garbage collection
        /// </summary>
        public override void Cleanup()
        {
            // The async cleanup is started without waiting, so base.Cleanup runs right away and
            // may finish before CleanupAsync does.
            OnBeforeCleanup();

            CleanupAsync().RunAsync();

            base.Cleanup();
        }
        #endregion

        #region Analytics
        /// <summary>
        /// Pixel search is disabled synchronously, and the reset task is returned so callers can
        /// await it.
        /// </summary>
        private Task DisablePixelSearch()
        {
            PixelSearchViewModel.IsEnabled = false;
            return PixelSearchViewModel.Reset();
        }

        private void StartZoomUpdateIfInPtzAndZoomVisible()
        {
            // Zoom updates are scheduled only while the cell is in PTZ status and its hover
            // controls are visible; in every other case any pending zoom update is stopped.
            if (IsPtzStatus && IsCellHoverControlsVisible)
            {
                CellPtzHelper.PtzController.Zoom.ScheduleZoomUpdate();
            }
            else
            {
                CellPtzHelper.PtzController.Zoom.StopCurrentZoomUpdate();
            }
        }
        #endregion

        #region EventHandling

        private bool IsStreamNonFunctional()
        {
            return StreamErrorMessage.StreamError.IsStreamNonFunctional();
        }

        protected void CellVcrControlsViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to JumpToTimePopupIsOpen are acted on. The new state is broadcast, and
            // closing the popup also cancels the joystick jump handler.
            if (string.Equals(e.PropertyName, nameof(CellVcrControlsViewModel.JumpToTimePopupIsOpen)))
            {
                Messenger.Default.Send(new JumpToTimePopupChangeMessage(CellVcrControlsViewModel.JumpToTimePopupIsOpen));

                if (!CellVcrControlsViewModel.JumpToTimePopupIsOpen)
                {
                    JumpToJoystickHandler.Cancel();
                }
            }
        }

        protected bool CanExecuteJoinSyncPlaybackGroupCommand(Storyboard deniedStoryboard)
        {
            // Joining is allowed only when a sync playback manager exists, auto-sync mode is off,
            // and this cell is not already a group member.
            return _syncPlaybackManager != null &&
                   !_syncPlaybackManager.IsAutoSyncModeEnabled &&
                   !_syncPlaybackManager.IsMemberOfSyncPlaybackGroup(this);
        }

        protected void ExecuteJoinSyncPlaybackGroupCommand(Storyboard deniedStoryboard)
        {
            JoinSyncPlaybackGroup(deniedStoryboard);
        }

        internal void JoinSyncPlaybackGroup(Storyboard deniedStoryboard = null, bool calledFromControlOrder = false)
        {
            // OnPerformingUserPlaybackAction can veto the join, in which case no message is sent.
            if (!OnPerformingUserPlaybackAction(UserPlaybackAction.JoiningSyncPlayback))
            {
                return;
            }

            // The result arrives through the callback. On failure the denied storyboard plays if
            // one was given; on success the action is reported to the collaboration watcher.
            Messenger.Default.Send(new JoinSyncPlaybackGroupMessage(this, success =>
            {
                if (!success)
                {
                    deniedStoryboard?.Begin();
                }

                else
                {
                    CollaborationWatcher.OnCollaborationAction("JoinSyncPlaybackGroup");
                }
            }), GetTabMessageToken());
        }

        protected bool CanExecuteLeaveSyncPlaybackGroupCommand(Storyboard deniedStoryboard)
        {
            // The mirror of the join check: this requires the cell to already be a member of the
            // sync group.
            return _syncPlaybackManager != null &&
                   !_syncPlaybackManager.IsAutoSyncModeEnabled &&
                   _syncPlaybackManager.IsMemberOfSyncPlaybackGroup(this);
        }

        protected void ExecuteLeaveSyncPlaybackGroupCommand(Storyboard deniedStoryboard)
        {
            LeaveSyncPlaybackGroup(deniedStoryboard);
        }

        internal void LeaveSyncPlaybackGroup(Storyboard deniedStoryboard = null, bool isUserAction = true, bool calledFromControlOrder = false)
        {
            // The veto check runs only for user actions, so non-user leaves always send the
            // message.
            if (isUserAction && !OnPerformingUserPlaybackAction(UserPlaybackAction.LeavingSyncPlayback))
            {
                return;
            }

            Messenger.Default.Send(new LeaveSyncPlaybackGroupMessage(this, true, () =>
            {
                CollaborationWatcher.OnCollaborationAction("LeaveSyncPlaybackGroup");
            }), GetTabMessageToken());
        }

        private async Task ExecuteStorageSourceChangedCommand()
        {
            // The storage source is updated before the reload, so the reload works against the new
            // storage.
            await UpdateDataSourceStorage(true);
            await ReloadCellContentAsync();
        }

        private Task ExecuteRemoveSelfDowngradeCommand()
        {
            // When there is no controller, nothing is restored and an already completed task is
            // returned.
            return TucsonController?.RestoreVideoQuality() ?? Task.CompletedTask;
        }

        public void ToggleSyncPlaybackGroup()
        {
            Storyboard deniedStoryboard = null;
            // Looks for the denied storyboard on the overlay grid named LeftTopControlsGrid. Any
            // exception is logged and ignored, which leaves the storyboard null; join or leave
            // still proceeds, just without the animation.
            if (Element != null && Element.Overlay != null)
            {
                try
                {
                    foreach (var grid in Element.Overlay.Visual.FindVisualChildren<Grid>())
                    {
                        if ("LeftTopControlsGrid".Equals(grid.Name))
                        {
                            deniedStoryboard =
                                (Storyboard)grid.TryFindResource("JoinSyncPlaybackDeniedStoryboard");
                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.DebugException(e);
                }
            }

            // With no controller, the condition is false and the cell tries to join.
            if (TucsonController?.IsPartOfSyncPlaybackGroup ?? false)
            {
                ExecuteLeaveSyncPlaybackGroupCommand(deniedStoryboard);
            }
            else
            {
                ExecuteJoinSyncPlaybackGroupCommand(deniedStoryboard);
            }
        }
        #endregion

        #region Loading Management
        public override bool IsLoading

        {
            get
            {
                return _isLoading;
            }

            set
            {
                // if we've stopped the delayer, let the setter run
                if (!_isLoadingDelayer.IsRunning && _isLoading == value)
                {
                    return;
                }

                // While sticky loading is active, writes of false are dropped; StopStickyLoading
                // clears the flag first so its own false write gets through.
                if (!value && _isStickyLoading)
                {
                    return;
                }

                // The spinner also stays visible while the cell is blocked for rebuffering. The
                // change notification is raised on the dispatcher, and the PTZ command's
                // can-execute state is refreshed because it depends on loading.
                Action setter = () =>
                {
                    _isLoading = value;
                    TucsonController?.ShowHideSpinner(_isLoading || IsBlockedForRebuffering);
                    Dispatcher.Dispatch(() => { NotifyPropertyChanged(nameof(IsLoading)); });
                    ActivatePtzCommand.RaiseCanExecuteChanged();
                };

                // A true value is handed to _isLoadingDelayer instead of being applied at once. A
                // false value stops the delayer first, so a pending true cannot land after it, and
                // then applies immediately.
                if (value)
                {
                    if (_isChangingDataSource)
                    {
                        // if we're changing data sources, IsLoading doesn't need to be delayed
                        _isLoadingDelayer.Stop();
                        setter();
                        return;
                    }

                    _isLoadingDelayer.Execute(setter);
                }
                else
                {
                    _isLoadingDelayer.Stop();
                    setter();
                }
            }
        }

        /// <summary>
        /// If playback for this cell's data source is buffering, the buffered percentage.
        /// 100 percent means the video is fully buffered.
        /// </summary>
        public int BufferingPercent
        {
            // With no controller, the value reads 100, meaning fully buffered.
            get { return TucsonController?.BufferingPercent ?? 100; }
        }

        public bool IsBlockedForRebuffering
        {
            get
            {
                // Uses the sync playback manager when the cell is in a sync group and the single
                // playback manager otherwise. The cast gives both branches a common type, and a
                // missing manager reads as not blocked.
                return (CellInfo.IsInSyncGroup ? (IPlaybackManager)_syncPlaybackManager : _playbackManager)?.IsBlockedForRebuffering ?? false;
            }
        }

        public bool IsDisplayedLocally
        {
            // With no controller, the cell counts as displayed locally.
            get { return TucsonController?.IsDisplayedLocally ?? true; }
        }

        public IDisposable StartStickyLoading()
        {
            // Each caller receives a composite of a dependent token and the shared
            // RefCountDisposable. StopStickyLoading runs only after the shared one and every token
            // handed out are disposed. For example, if callers A and B both start sticky loading,
            // A disposing marks the shared disposable but B's token keeps the count at 1; B
            // disposing brings it to 0 and loading stops.
            IsLoading = true;
            _isStickyLoading = true;
            return new CompositeDisposable(_stickyLoadingDisposable.GetDisposable(), _stickyLoadingDisposable);
        }

        private void StopStickyLoading()
        {
            // The flag must be cleared before IsLoading is set to false, or the setter would drop
            // the write. A fresh RefCountDisposable is then created so the next sticky session
            // starts clean.
            _isStickyLoading = false;
            IsLoading = false;
            InitializeStickyLoadingDisposable();
        }

        private void InitializeStickyLoadingDisposable()
        {
            _stickyLoadingDisposable = new RefCountDisposable(Disposable.Create(StopStickyLoading));
        }

        #endregion

        #region Commands

        public CellPtzHelper CellPtzHelper { get; }

        /// <summary>
        /// The mouse PTZ work is fire-and-forget. Any pending hide-on-leave is cancelled, and
        /// stopping and then starting the quiescence timer restarts its countdown.
        /// </summary>
        private void ExecuteCellMouseEnterCommand(MouseEventArgs obj)
        {
            _mousePtzManager?.OnMouseEnterView(obj).RunAsync();
            StopHideHoverControlsOnLeaveTimer();

            StopHideHoverControlsOnQuiescenceTimer();
            StartHideHoverControlsOnQuiescenceTimer();

            StartShowHoverControlsTimer();
            SetMouseCursor();
            AdjustPtzButtonsOnCellMouseEnter();
        }

        internal void StartShowHoverControlsTimer()
        {
            // The show timer starts only when it exists, the cell is not loading, the controls are
            // hidden and the timer is not already running, so repeated mouse moves don't restart
            // it.
            if (_showHoverControlsOnEnterTimer != null && !IsLoading && !IsCellHoverControlsVisible && !_showHoverControlsOnEnterTimer.Enabled)
            {
                _showHoverControlsOnEnterTimer.Start();
            }
        }

        internal void StopShowHoverControlsTimer()
        {
            if (_showHoverControlsOnEnterTimer != null && _showHoverControlsOnEnterTimer.Enabled)
            {
                _showHoverControlsOnEnterTimer.Stop();
            }
        }

        internal void StartHideHoverControlsOnLeaveTimer()
        {
            // Unlike the stop methods, this does not check Enabled before Start.
            if (_hideHoverControlsOnLeaveTimer != null)
            {
                try
                {
                    _hideHoverControlsOnLeaveTimer.Start();
                }
                catch (ObjectDisposedException)
                {
                    // timer is getting disposed. Ignore for now.
                }
            }
        }

        internal void StopHideHoverControlsOnLeaveTimer()
        {
            if (_hideHoverControlsOnLeaveTimer != null && _hideHoverControlsOnLeaveTimer.Enabled)
            {
                _hideHoverControlsOnLeaveTimer.Stop();
            }
        }

        internal void StartHideHoverControlsOnQuiescenceTimer()
        {
            // The quiescence hide timer is not started while the pointer is over the toolbar
            // overlays, so the controls stay up there.
            if (_hideHoverControlsOnQuiescenceTimer != null && !_isToolBarOverlaysHover)
            {
                _hideHoverControlsOnQuiescenceTimer.Start();
            }
        }

        internal void StopHideHoverControlsOnQuiescenceTimer()
        {
            if (_hideHoverControlsOnQuiescenceTimer != null && _hideHoverControlsOnQuiescenceTimer.Enabled)
            {
                _hideHoverControlsOnQuiescenceTimer.Stop();
            }
        }

        public void OnCellMouseMove(MouseEventArgs eventArgs)
        {
            // Each move refreshes the cursor, may start the show timer, and restarts the
            // quiescence countdown through stop then start.
            _mousePtzManager?.OnMouseMove(eventArgs);
            SetMouseCursor();
            StartShowHoverControlsTimer();

            StopHideHoverControlsOnQuiescenceTimer();
            StartHideHoverControlsOnQuiescenceTimer();
        }

        private void ExecuteCellMouseLeaveCommand(MouseEventArgs obj)
        {
            // Leaving restarts the hide-on-leave timer and stops both the quiescence and the show
            // timers, so the controls cannot pop up after the pointer has left. The cursor is
            // reset to the arrow.
            _mousePtzManager?.OnMouseLeaveView(obj).RunAsync();
            StopHideHoverControlsOnLeaveTimer();
            StartHideHoverControlsOnLeaveTimer();

            StopHideHoverControlsOnQuiescenceTimer();

            StopShowHoverControlsTimer();
            AdjustPtzButtonsOnCellMouseLeave();
            CursorHelper.OverrideCursor(Cursors.Arrow);
        }

        public void SetMouseCursor()
        {
            // The arrow is forced over the toolbar overlays or outside the cell; otherwise the
            // mouse PTZ manager picks the cursor, and if there is none the cursor is left
            // unchanged.
            if (_isToolBarOverlaysHover || !_isCellMouseHover)
            {
                CursorHelper.OverrideCursor(Cursors.Arrow);
                return;
            }

            _mousePtzManager?.RefreshCursor();
        }

        #endregion

        #region IHaveTucsonController Implementation

        public void OnOut()
        {
            // The counter is incremented before the cleanup check, so it also counts output that
            // arrives after cleanup.
            _videoOutCounter++;

            if (IsCleanedUp)
            {
                return;
            }

            VideoStatsViewModel.OnStreamChanged();
            // TrySetResult lets only the first outcome for _videoShowing take effect.
            _videoShowing.TrySetResult(true);
            IsLoading = false;
            StreamErrorMessage = NoErrorStreamMessage.Instance;
            // The permission check runs after the error was cleared, so a disabled or unauthorized
            // data source puts its error back over NoErrorStreamMessage.
            var playbackManager = CellPlaybackHelper.GetCurrentPlaybackManager();
            if (playbackManager != null)
            {
                SetVideoPermissionNotification(playbackManager.CurrentVcrMode);
            }

            var digitalPtzController = CellPtzHelper.PtzController as DigitalPtzController;

            // Bounds are refreshed only when the cell is in digital PTZ and the controller really
            // is a DigitalPtzController.
            if (Status == CameraPtzStatus.DigitalPTZ && digitalPtzController != null)
            {
                digitalPtzController.RefreshBounds();
            }

            // The PTZ state request is started but not awaited.
            CellPtzHelper?.PtzController?.GetPtzStateAsync();

            Dispatcher.Dispatch(() =>
            {
                Element?.Video?.HideSwapImage();
            });
        }

        public void OnWarning(StreamError w, VideoInfo info, DecoderBase db)
        {
            // Warnings are stored separately from StreamErrorMessage, so they leave the error
            // state unchanged.
            StreamWarningMessage = new AdHocStreamErrorMessage(w);
        }

        /// <inheritdoc />
        public void OnWarningCleared()
        {
            StreamWarningMessage = NoErrorStreamMessage.Instance;
        }

        /// <summary>
        /// Called whenever the video quality shifts away from the current requested value
        /// </summary>
        /// <param name="message">Details surrounding the shift in video quality</param>
        public void OnDegraded(VideoDegradedMessage message)
        {
            VideoStatsViewModel.OnStreamChanged();
            IsLoading = false;

            NotifyPropertyChanged(nameof(IsSelfDowngraded));

            // Only Audio and NoSignal are handled; any other quality leaves the current error
            // message as it is. Audio-only also resolves _videoShowing as false.
            switch (message.CurrentVideoQuality)
            {
                case VideoDegradedMessage.VideoQuality.Audio:
                    _videoShowing.TrySetResult(false);
                    StreamErrorMessage = new AdHocStreamErrorMessage(StreamError.AudioOnly);
                    break;
                case VideoDegradedMessage.VideoQuality.NoSignal:
                    StreamErrorMessage = NoErrorStreamMessage.Instance;
                    break;
            }
        }

        /// <summary>
        /// Handler for when a stream error is received on the stream. May include error messages on warning.
        /// </summary>
        /// <param name="message">The received message from the server</param>
        /// <returns>An awaitable task</returns>
        public async Task OnError(BasicStreamErrorMessage message)
        {
            if (IsCleanedUp)
            {
                return;
            }

            // An existing NoAccess or StandaloneStorageNotConnected error, set by
            // SetVideoPermissionNotification or below, is kept, and the incoming error is ignored.
            if (StreamErrorMessage.StreamError == StreamError.NoAccess || StreamErrorMessage.StreamError == StreamError.StandaloneStorageNotConnected)
            {
                Log.Warn($"Ignoring underlying cell error because {StreamErrorMessage}");
                return;
            }

            // The loading state is captured before it is cleared, so InterpretLiveError sees
            // whether the error came while loading.
            var isLoading = IsLoading;
            _videoShowing.TrySetResult(false);
            IsLoading = false;
            // A message without IsLive is treated as live. Playback errors are interpreted only
            // with playback permission; otherwise the cell shows NoAccess and is flagged as a
            // permission error.
            if (message.IsLive.ValueOr(true))
            {
                StreamErrorMessage = InterpretLiveError(message, isLoading);
            }
            else if (PlaybackPermission)
            {
                StreamErrorMessage = await InterpretPlaybackError(message);
            }
            else
            {
                PermissionError = true;
                StreamErrorMessage = new AdHocStreamErrorMessage(StreamError.NoAccess);
            }

            Log.Warn($"Cell in error state {StreamErrorMessage}.");
            // Recovery is attempted only with a controller and a recoverable error, scheduled on
            // the thread pool scheduler.
            if (TucsonController != null && StreamErrorMessage.IsRecoverable)
            {
                new StreamErrorHandler(this, message.Info, _schedulerFactory.GetThreadPoolScheduler()).AttemptRecovery();
            }
        }

        public void OnRebufferingStarted(Instant time)
        {
            // Uses the same manager choice as IsBlockedForRebuffering.
            var playbackManager = CellInfo.IsInSyncGroup ? (IPlaybackManager)_syncPlaybackManager : _playbackManager;
            playbackManager?.StartBuffering(time);
        }

        public void OnBufferingPercentChange(int percentBuffered)
        {
            // The property notification goes out before the manager is updated with this cell and
            // the new percentage.
            NotifyPropertyChanged(nameof(BufferingPercent));

            var playbackManager = CellInfo.IsInSyncGroup ? (IPlaybackManager)_syncPlaybackManager : _playbackManager;
            playbackManager?.BufferingUpdate(this, percentBuffered);
        }

        public void OnBlockedForRebufferingChanged()
        {
            NotifyPropertyChanged(nameof(IsBlockedForRebuffering));
            // Uses the same spinner rule as the IsLoading setter: shown while loading or blocked.
            TucsonController?.ShowHideSpinner(IsLoading || IsBlockedForRebuffering);
        }

        /// <summary>
        /// Prepare an appropriate stream error when conditions suggest a playback error is responsible for the current error message.
        /// </summary>
        /// <param name="msg">Current Stream Error message before final processing.</param>
        /// <returns>Updated error message.</returns>
        private async Task<IStreamErrorMessage> InterpretPlaybackError(BasicStreamErrorMessage msg)
        {
            // For EndOfStream, a last request close to live (judged by _clock) is treated as the
            // tail of the stream. With no controller, the check is false.
            if (msg.StreamError == StreamError.EndOfStream)
            {
                // PRJ-8345 - Tail of end of bookmark reached - check if this is the end of the current bookmark,
                // if so go back to LIVE mode.
                if (TucsonController?.PlaybackController.LastRequestedPlayParameter.IsCloseToLive(_clock) ?? false)
                {
                    return await HandleTailOfStream();
                }

                // Looks for video clips from the current position to 5 s later. For example, at
                // position 10:00:00, a clip from 09:59:00 to 10:00:03 covers it and ends 3 s
                // later, so EndOfStream is returned; a clip ending at 10:05:00 returns no error.
                // No covering clip, or no manager, gives NoRecording.
                var playbackManage = CellInfo.IsInSyncGroup ? (IPlaybackManager)_syncPlaybackManager : _playbackManager;

                if (playbackManage != null)
                {
                    var currTime = playbackManage.Position;
                    var timeEnd = currTime.AddSeconds(5);
                    var clips = await _clipManager.GetClipsAsync(DataSource, currTime, timeEnd, MediaType.Video, DataSourceViewModel.UseEdgeDataStorage);
                    foreach (var foundClip in clips)
                    {
                        if (foundClip.SerClip.MediaType.Contains("video") && foundClip.StartTime <= currTime && foundClip.EndTime > currTime)
                        {
                            if (foundClip.EndTime.Subtract(currTime).TotalSeconds <= 5)
                            {
                                Log.Debug("Within 5 seconds of the next clip -- send a EndOfStream");
                                return new AdHocStreamErrorMessage(StreamError.EndOfStream);
                            }
                            
                            Log.Debug($"Found overlapping video clip {foundClip.StartTime.ToLocalTime()}-{foundClip.EndTime.ToLocalTime()}, with time {currTime.ToLocalTime()}");
                            return NoErrorStreamMessage.Instance;
                        }
                    }
                }

                return new AdHocStreamErrorMessage(StreamError.NoRecording);
            }

            // Detailed messages with a real timestamp (not UNIX_EPOCH) are checked against clips
            // of any media type in a 1 ms window at the requested time; a null result counts as no
            // clips.
            if (msg is DetailedStreamErrorMessage detailedMsg)
            {
                if (detailedMsg.RequestTimestamp != UNIX_EPOCH)
                {
                    var fromTime = detailedMsg.RequestTimestamp.ToDateTimeUtc();
                    var toTime = fromTime.AddMilliseconds(1);
                    var clips = await _clipManager.GetClipsAsync(DataSource, fromTime, toTime, null, DataSourceViewModel.UseEdgeDataStorage)
                                ?? new List<IClipModel>();

                    // When only downloaded clips are shown, a clip counts only if its storage
                    // differs from its source storage.
                    var anyClips = clips.Any(c => !DataSourceViewModel.DownloadedClipsOnly || !string.Equals(c.SerClip.DataStorageID, c.SerClip.SourceDataStorageID));
                    // NoRecording is reported only when the source system is reachable; otherwise
                    // the original message is returned.
                    if (IsConnectedToVideoSourceSystem() && anyClips == false)
                    {
                        Log.Warn($"No recorded video available for {msg.StreamId} at {fromTime}.");
                        return new AdHocStreamErrorMessage(StreamError.NoRecording);
                    }
                }
            }

            // All other errors pass through unchanged.
            return msg;
        }

        private bool IsConnectedToVideoSourceSystem()
        {
            // A single-site configuration always counts as connected.
            return !_loginManager.ConfigurationModel.UseMultipleSites || _connectionManager.IsConnected(DataSource.SystemId);
        }

        public bool IsValidMessageRecipient(int videoId)
        {
            return TucsonController.IsValidForVideoId(videoId);
        }

        public void SetVideoPermissionNotification(VcrMode vcrMode)
        {
            // The checks run in order and the first match wins: not streamable gives
            // CameraDisabled; not recorded outside live mode gives NoAccess(false); not live in
            // live mode gives NoAccess(true); edge storage in live mode, or with no DataInterface,
            // gives StandaloneStorageNotConnected. For example, a recorded-only camera viewed live
            // hits the third branch.
            if (!DataSource.IsStreamable())
            {
                IsLoading = false;
                PermissionError = true;
                StreamErrorMessage = new AdHocStreamErrorMessage(StreamError.CameraDisabled);
            }
            else if (DataSource != null && !DataSource.Recorded && vcrMode != VcrMode.LiveMode)
            {
                IsLoading = false;
                PermissionError = true;
                StreamErrorMessage = new AdHocStreamErrorMessage(StreamError.NoAccess, false);
            }
            else if (DataSource != null && !DataSource.Live && vcrMode == VcrMode.LiveMode)
            {
                IsLoading = false;
                PermissionError = true;
                StreamErrorMessage = new AdHocStreamErrorMessage(StreamError.NoAccess, true);
            }
            else if (DataSource != null && SelectedDataStorageSource == StorageSource.EDGE &&
                     (vcrMode == VcrMode.LiveMode || DataInterface == null))
            {
                IsLoading = false;
                PermissionError = true;
                StreamErrorMessage = new AdHocStreamErrorMessage(StreamError.StandaloneStorageNotConnected);
            }
            else if (PermissionError)
            {
                PermissionError = false;
                StreamErrorMessage = NoErrorStreamMessage.Instance;
            }
        }

        private async Task<IStreamErrorMessage> HandleTailOfStream()
        {
            // In a sync group the cell stays in playback and shows NoRecording, unless the group
            // is already in live mode, in which case it falls through to no error. Outside a sync
            // group the cell goes live.
            var playbackManager = GetCurrentPlaybackManager();
            if (playbackManager is ISyncPlaybackManager)
            {
                // PRJ-8345 - If in a sync group, remain in playback mode, but set the cell to display
                // no recording.
                // VcrMode will be set in call to playGroup, 
                // so just make sure we actually will continue to be in Playback mode
                if(playbackManager.CurrentVcrMode != VcrMode.LiveMode)
                    return new AdHocStreamErrorMessage(StreamError.NoRecording);
            }
            else
            {
                await playbackManager.GoLive(true);
            }

            return NoErrorStreamMessage.Instance;
        }

        public ISerPlaybackState CollaborativePlaybackState
        {
            // The value is backed by CellInfo, so it stays with the cell's info object; the setter
            // raises a change notification.
            get { return CellInfo.CollaborativePlaybackState;}
            set
            {
                CellInfo.CollaborativePlaybackState = value;
                NotifyPropertyChanged();
            }
        }
        public bool IsInSyncGroup
        {
            // Backed by CellInfo, like CollaborativePlaybackState.
            get { return CellInfo.IsInSyncGroup; }
            set
            {
                CellInfo.IsInSyncGroup = value;
                NotifyPropertyChanged();
            }
        }

        public void BackupSinglePlaybackState()
        {
            if (CellInfo == null)
            {
                Log.Warn("Could not back up playback state. CellInfo is null.");
                return;
            }

            // The state is backed up only if nothing is saved yet, sync playback has not been
            // triggered, and a playback manager exists, so an earlier backup is never overwritten.
            if (CellInfo.SinglePlaybackState == null &&
                !CellPlaybackHelper.HasSyncPlaybackTriggered() &&
                PlaybackManager != null)
            {
                CellInfo.SinglePlaybackState = PlaybackManager.GetPlaybackState();
            }
        }

        public async Task RestoreSinglePlaybackStateAfterLeavingSyncGroup()
        {
            await RestoreSinglePlaybackState();
        }

        #endregion
    }
}
