/*
 * Keeps a video cell's playback and overlay state in step with its playback managers, user
 * preferences and application-wide messages. Saved single and sync playback state is handed back
 * to the managers on restore. The cell's input mode and its wish for joystick or keyboard input
 * are then set from the resulting VCR mode. Messenger registrations and manager event
 * subscriptions route PTZ results, data source changes, Alt key presses and VCR changes into
 * handlers that recompute PTZ button visibility, refresh rate and the live flag. Manager
 * subscriptions are added by the register method and removed by the unregister methods, which use
 * the same handlers; cell width changes feed a timeline zoom derived from the current clip range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Newtonsoft.Json.Linq;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Playback;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Services;
using Dranetia.Phoenix.Services.Keyboard;
using Dranetia.Phoenix.UI.Alerts;
using Dranetia.Phoenix.UI.Alerts.Messages;
using Dranetia.Phoenix.UI.Cell.Analytics;
using Dranetia.Phoenix.UI.Cell.Audio;
using Dranetia.Phoenix.UI.Cell.Audio.Messages;
using Dranetia.Phoenix.UI.Cell.Notification;
using Dranetia.Phoenix.UI.Cell.Plugin;
using Dranetia.Phoenix.UI.Cell.Ptz;
using Dranetia.Phoenix.UI.Cell.Ptz.Mouse;
using Dranetia.Phoenix.UI.Dialogs;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Tab.SyncPlayback;
using Dranetia.Phoenix.UI.Tucson.Controls;
using Dranetia.Phoenix.UI.Tucson.Core.Messages;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Messages;
using Dranetia.Serenity.Resources.Custom.Messages;
using Dranetia.Phoenix.UI.Cell.Models;
using Dranetia.Serenity.Exceptions;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Util.Keyboard;
using Dranetia.Phoenix.UI.Util.Shutdown;
using Dranetia.Serenity.Resources.Custom;
using GalaSoft.MvvmLight.Ioc;
using Application = System.Windows.Application;
using Dranetia.Phoenix.UI.Cell.Helpers;
using Dranetia.Phoenix.UI.Prime.Configuration;
using Dranetia.Phoenix.Interfaces.Dimensions;
using Dranetia.Phoenix.UI.Tucson.SourceManagers;
using Dranetia.Phoenix.UI.Resources;
using Dranetia.Phoenix.Common.Threading;

namespace Dranetia.Phoenix.UI.Cell
{
    //Note that rather than moving portions of this class to partial classes, we have chosen
    //to move logic to separate, decoupled classes. The intent of these classes
    //going forward is to have a specific dependency injected (interface) and static helper functions 
    //that are encapsulated away from the main code of the VideoCellViewModel. We hope to continue to work away 
    //our reliance on partial classes to avoid cluttering up the VideoCellViewModel.
    public partial class VideoCellViewModelBase : CellViewModelBase, ICanPtz, ICanMousePtz, IHaveTucsonController,
        IHaveSize, ICanDoPlayback, IEditBookmarkView, IReceiveStreamMessages, ICanShutdown,
        IActionableItem, ICanToggleFullScreen, IHaveEscapeKeyHandler, IHaveAuxAndRelays, ICellAdvancedAnalyticsSupport
    {
        #region Playback Methods

        /// <summary>
        /// Public entry point that always restores without forcing; only the private overload can
        /// pass force as true.
        /// </summary>
        public async Task RestoreSinglePlaybackState()
        {
            await RestoreSinglePlaybackState(false);
        }

        private async Task RestoreSinglePlaybackState(bool force)
        {
            // A missing CellInfo is logged as a warning and ends the restore; the silent return
            // below covers the other reasons to skip: disconnecting, no saved state, sync playback
            // already triggered, or no playback manager.
            if (this.CellInfo == null)
            {
                Log.Warn("Could not restore plaback state. CellInfo is null.");
                return;
            }

            // Restore if needed
            if (_disconnecting || this.CellInfo.SinglePlaybackState == null ||
                CellPlaybackHelper.HasSyncPlaybackTriggered() || PlaybackManager == null)
                return;

            // The saved state and force flag go to the manager, which reports whether it took
            // them; a false result leaves the saved state on CellInfo, so a later call can try
            // again.
            bool restored = await PlaybackManager.RestorePlaybackState(this.CellInfo.SinglePlaybackState, force);
            if (restored)
            {
                //The state has been set back to the manager:
                this.CellInfo.SinglePlaybackState = null;

                //Check if we really need playback mode
                if (!IsPlaybackMode())
                {
                    // A restored state that does not put the manager in playback mode means the
                    // cell gives up joystick and keyboard input, and leaves the playback input
                    // mode if that was the last mode entered.
                    WantsJoystickOrKeyboardInput = false;
                    if (this.LastInputMode == CellInputMode.PlaybackInputMode)
                        LeaveMode(CellInputMode.PlaybackInputMode);
                }
            }
            else
            {
                Log.Debug("Restoring single playback state has failed !");
            }
        }

        /// <summary>
        /// Puts this cell back into the tab's sync playback group and, once sync has been
        /// triggered, hands the saved sync state to the manager. The steps run in order: swap out
        /// an older group entry for the same CellInfo, rejoin under auto sync, rejoin if RejoinSync
        /// was set, then restore the manager's state.
        /// </summary>
        public override async Task RestoreSyncPlaybackState()
        {
            // Restore if needed
            ISyncPlaybackManager syncPlaybackManager = SyncPlaybackManager;
            // Without a sync manager there is nothing to rejoin, so any saved sync state stays on
            // CellInfo untouched.
            if (syncPlaybackManager is null)
                return;

            // First, see if the device is already in the master's sync playback group.
            List<ICanDoPlayback> syncGroup = syncPlaybackManager.SyncPlaybackGroup.ToList();
            // The group is copied with ToList before the loop because joining and leaving change
            // the live group during iteration.
            foreach (ICanDoPlayback syncPlaybackItem in syncGroup)
            {
                // An entry with the same CellInfo but a different view model stands for this cell;
                // it is replaced by this instance.
                if (syncPlaybackItem is VideoCellViewModelBase vcvm && vcvm.CellInfo == CellInfo)
                {
                    try
                    {
                        // Once sync playback has been triggered the old entry is left in place and
                        // only the break runs.
                        if (!CellPlaybackHelper.HasSyncPlaybackTriggered())
                        {
                            // When the group already holds MAX_STREAMS members the old entry
                            // leaves first, so the count is below MAX_STREAMS at the moment of the
                            // join; otherwise this cell joins first and the old entry leaves
                            // afterwards.
                            if (syncPlaybackManager.SyncPlaybackGroup.Count == global::Dranetia.Phoenix.UI.Playback.Managers.SyncPlaybackManager.MAX_STREAMS)
                            {
                                syncPlaybackManager.LeaveSyncPlaybackGroup(syncPlaybackItem, false, false);
                                await syncPlaybackManager.JoinSyncPlaybackGroup(this);
                                break;
                            }
                            else
                            {
                                await syncPlaybackManager.JoinSyncPlaybackGroup(this);
                                syncPlaybackManager.LeaveSyncPlaybackGroup(syncPlaybackItem, false, false);
                            }
                        }

                        // Only the first matching entry is handled.
                        break;
                    }
                    catch (Exception e)
                    {
                        // A failure while swapping is logged at debug level and ends the search;
                        // the auto sync, RejoinSync and manager state steps below still run.
                        Log.DebugException(e);
                        break;
                    }
                }
            }

            // Don't put the cell back in sync playback if master has triggered sync playback, it will already be saved to the cell info
            // If all sync cells have been closed, but auto sync mode is on, join back to sync playback group
            if (syncPlaybackManager.IsAutoSyncModeEnabled && !syncPlaybackManager.IsMemberOfSyncPlaybackGroup(this))
            {
                // Also, restore the sync playback state immediately before joining the sync playback group to avoid invalid requests (see TUC-13832)
                double? tempSpeed = CellInfo.SyncPlaybackState?.Speed;
                VcrMode? tempVcrMode = CellInfo.SyncPlaybackState?.VcrMode;

                // Speed and VCR mode are read before the join and reapplied after it only when
                // both exist; a saved state missing either one leaves the manager's speed and mode
                // unchanged.
                await syncPlaybackManager.JoinSyncPlaybackGroup(this);

                if (tempSpeed.HasValue && tempVcrMode.HasValue)
                {
                    syncPlaybackManager.Speed = tempSpeed.Value;
                    await syncPlaybackManager.SetCurrentVcrModeAsync(tempVcrMode.Value);
                }
            }

            // If the cell was in sync playback mode before disconnecting, make sure it gets added to sync group upon restoring
            if (CellInfo.RejoinSync && !syncPlaybackManager.IsMemberOfSyncPlaybackGroup(this))
                await syncPlaybackManager.JoinSyncPlaybackGroup(this);

            // If the master has triggered sync playback, make sure its SyncPlaybackState is restored in master
            if (CellPlaybackHelper.HasSyncPlaybackTriggered())
            {
                // With no saved sync state the manager backs up its own current state; otherwise
                // the saved state is handed back to the manager.
                if (CellInfo.SyncPlaybackState == null)
                {
                    syncPlaybackManager.BackupSyncPlaybackState(false);
                }
                else
                {
                    syncPlaybackManager.SyncPlaybackState = CellInfo.SyncPlaybackState;
                }
                // Clearing the saved state and RejoinSync makes this step one-shot, so a second
                // call neither reapplies the same state nor rejoins because of that flag.
                CellInfo.SyncPlaybackState = null;
                CellInfo.RejoinSync = false;

                // Update to position because CameraSyncPlaybackGroup time may not have been restored in VideoCellViewModel yet
                // so sync group timebar will be out of sync with the master
                Messenger.Default.Send(new UpdateSyncPlaybackDataSourceModelMessage(), GetTabMessageToken());
            }
            
        }

        #endregion

        /// <summary>
        /// Each recognized preference name updates only its own part of the cell, unknown names
        /// fall through, and the base handler runs last for every message. The bool cases cast
        /// UserPreferenceValue directly, so those preferences must carry a bool.
        /// </summary>
        protected override void UserPreferencesChangedHandler(UserPreferenceChangedMessage msg)
        {
            if (msg.UserPreferenceName.Equals("ShowSourceNames"))
            {
                var showOverlays = (bool)msg.UserPreferenceValue;
                // Overlay visibility and the fast refresh burst are applied only when the value
                // really changes, so repeated messages with the same value do nothing here.
                if (ShowCameraNameAndDateStamp != showOverlays)
                {
                    ShowCameraNameAndDateStamp = (bool)msg.UserPreferenceValue;
                    SetOverlayVisibility(ShowCameraNameAndDateStamp);
                    UseHigherRefreshRateForTime(OVERLAY_REFRESH_RATE_DELAY, RefreshRate.Fast);
                }
            }
            else if (msg.UserPreferenceName.Equals("ShowTopOverlayBar"))
            {
                // The top bar flag is read inside SetOverlayVisibility from UserPreferences, so
                // the current source-name flag is passed on unchanged.
                SetOverlayVisibility(ShowCameraNameAndDateStamp);
            }
            else if (msg.UserPreferenceName.Equals("UseLiveLabelForTimestamp"))
            {
                ApplyUseLiveForTimestampSetting();
            }
            else if (msg.UserPreferenceName.Equals("VideoAspectRatioOption"))
            {
                // A value of any other type is ignored. An actual change queues the reload through
                // the aspect ratio delayer and then the dispatcher instead of running it inline.
                if (msg.UserPreferenceValue is VideoAspectRatioMode option)
                {
                    if (VideoAspectRatio != option)
                    {
                        _aspectRatioDelayer.Execute(() => { Dispatcher.Dispatch(() => ReloadCellContentAsync(null, true)); });
                    }
                }
            }
            else if (msg.UserPreferenceName.Equals("ShowImmersivePositionIndicator"))
            {
                bool showIndicator = (bool)msg.UserPreferenceValue;
                SetImmersivePositionIndicator(showIndicator);
            }
            else if (msg.UserPreferenceName.Equals("ShowAdvancedAnalyticsActiveOverlays"))
            {
                ApplyAdvancedAnalyticsSettings(showActiveOverlays: (bool)msg.UserPreferenceValue);
            }
            base.UserPreferencesChangedHandler(msg);
        }

        /// <summary>
        /// Shows the live timestamp only when the user has not chosen the live label and the layout
        /// is not super-high-density: the preference off in a normal layout gives true, and either
        /// condition set gives false. The value is computed now and captured by the delayed action,
        /// which pushes it to the controller and asks the overlay to redraw.
        /// </summary>
        private void ApplyUseLiveForTimestampSetting()
        {

            // Cleaned-up cells and cells without preferences skip the update entirely.
            if (IsCleanedUp || UserPreferences == null) { return; }

            bool showTimestamp = !UserPreferences.UseLiveLabelForTimestamp && !IsSuperHighDensityLayout;
            _applyTimestampSettingsDelayer.Execute(() =>
            {
                TucsonController?.EnableDisableLiveTimestamp(showTimestamp);
                Element?.Overlay.OnUpdateRequested(this);
            });
        }

        /// <summary>
        /// The timestamp rule is re-evaluated after the base handler has updated the maximized
        /// state.
        /// </summary>
        protected override void OnIsMaximizedCellActivatedChanged()
        {
            base.OnIsMaximizedCellActivatedChanged();
            ApplyUseLiveForTimestampSetting();
        }

        /// <summary>
        /// Only the None option acts, by broadcasting a mute-all message carrying this cell's id;
        /// other options change nothing here.
        /// </summary>
        protected override void HandleAutoPlayAudioPreferenceChange(AutoPlayAudioOptions autoPlayAudioOption)
        {
            if (autoPlayAudioOption == AutoPlayAudioOptions.None)
                Messenger.Default.Send(new MuteAllMessage(CellInfo.Id));
        }

        #region Message Registrations and Handlers
        /// <summary>
        /// Every registration uses this instance as recipient, so unregistering the recipient
        /// removes them all together.
        /// </summary>
        private void RegisterForMessages()
        {
            Messenger.Default.Register<SelectedTabChangedMessage>(this, SelectedTabChangedMessageReceived);
            Messenger.Default.Register<TabWindowLoaded>(this, TabWindowLoadedMessageReceived);
            Messenger.Default.Register<AlarmStatusMessage>(this, AlarmStatusMessageReceived);
            Messenger.Default.Register<RemoveCellNotificationMessage>(this, RemoveCellNotificationMessageReceived);
            Messenger.Default.Register<PtzErrorMessage>(this, PtzErrorMessageReceived);
            Messenger.Default.Register<PtzOkMessage>(this, PtzOkMessageReceived);
            Messenger.Default.Register<PresetFoundStatusMessage>(this, PresetFoundStatusMessageReceived);
            Messenger.Default.Register<DeviceDecomissionedRemovedMessage>(this, DeviceDecomissionedRemovedMessageReceived);
            Messenger.Default.Register<DataSourceOnlineMessage>(this, DataSourceOnlineMessageReceived);
            Messenger.Default.Register<SystemConfigurationChangedMessage>(this, SystemConfigurationChangedMessageReceived);
            Messenger.Default.Register<GlobalKeybindingCommandMessage>(this, GlobalKeybindingMessageReceived);
        }

        /// <summary>
        /// Only Alt presses and releases matter. Both Alt keys share the _isAltKeyDown flag, and
        /// PTZ button visibility is recomputed only when that flag flips, so a repeated key-down
        /// message does nothing.
        /// </summary>
        private void GlobalKeybindingMessageReceived(GlobalKeybindingCommandMessage msg)
        {
            if (msg?.Gesture == null) { return; }

            if (msg.Gesture.Key == Key.LeftAlt || msg.Gesture.Key == Key.RightAlt)
            {
                bool keyDown = msg.PressType == KeyMessageBase.KeyPressType.KeyDown;
                if (_isAltKeyDown != keyDown)
                {
                    _isAltKeyDown = keyDown;
                    AdjustPtzButtonsVisibility();
                }
            }
        }

        /// <summary>
        /// A loaded tab window is treated like a tab switch; the null argument is harmless because
        /// that handler never reads its message.
        /// </summary>
        private void TabWindowLoadedMessageReceived(TabWindowLoaded obj)
        {
            SelectedTabChangedMessageReceived(null);
        }

        /// <summary>
        /// This is a hacky way to notify the bindings of TucsonController=>TabViewModel.TucsonController.
        /// </summary>
        /// <param name="obj"></param>
        private void SelectedTabChangedMessageReceived(SelectedTabChangedMessage obj)
        {
            // Raising change notifications for both properties makes bindings read them again for
            // the now-current tab.
            this.NotifyPropertyChanged("TucsonController");
            this.NotifyPropertyChanged("SyncPlaybackManager");
        }

        /// <summary>
        /// Only the selected cell in PTZ mode whose data source matches the message turns the error
        /// into a cell notification. Marking the message handled stops other cells, which check the
        /// same flag, from showing it again.
        /// </summary>
        private void PtzErrorMessageReceived(PtzErrorMessage msg)
        {
            if (!msg.Handled && IsSelected && IsInPtzMode && DataSource.ID.Equals(msg.DataSourceId))
            {
                var exception = new SerenityException(msg.StatusCode, msg.Code, msg.Message);

                ExceptionCellNotificationConverter(exception);
                msg.Handled = true;
            }
        }

        /// <summary>
        /// Unlike the error case there is no data source check: the first selected cell in PTZ mode
        /// clears its notifications on the dispatcher and claims the message.
        /// </summary>
        private void PtzOkMessageReceived(PtzOkMessage msg)
        {
            if (!msg.Handled && IsSelected && IsInPtzMode)
            {
                Dispatcher.InvokeAsync(() => { Notifications.Clear(); });
                msg.Handled = true;
            }
        }

        /// <summary>
        /// A found preset closes the call-up dialog; otherwise the open dialog, if any, shows the
        /// no-match warning and stays open.
        /// </summary>
        private void PresetFoundStatusMessageReceived(PresetFoundStatusMessage msg)
        {
            if (msg.PresetFound)
            {
                HideCellCallUpDialog();
            }
            else
            {
                CellCallUpDialog?.ShowWarningMessage(PhoenixStrings.NoMatchingPresetError);
            }
        }

        private void DeviceDecomissionedRemovedMessageReceived(DeviceDecomissionedRemovedMessage msg)
        {
            // if the device is removed from database, then automatically stop viewing
            if (msg.DeviceId == DataSource?.DeviceId)
            {
                DisconnectCommand.Execute(null);
            }
        }

        /// <summary>
        /// Determines if a datasource is in an error state and can come online. If so,
        /// reload the camera stream.
        /// </summary>
        /// <param name="msg"></param>
        private void DataSourceOnlineMessageReceived(DataSourceOnlineMessage msg)
        {
            // Reload happens only for a live, loaded cell showing this data source whose stream is
            // in an error state; healthy cells and playback cells are left alone. The reload is
            // started with RunAsync and not awaited.
            if (msg.DataSourceID == DataSource?.ID &&
                this.IsLive && IsLoaded &&
                this.StreamErrorMessage.StreamError != StreamError.None)
            {
                ReloadCellContentAsync(null, true).RunAsync();
            }
        }

        /// <summary>
        /// When a system configuration changes and requires a new stream, the camera may need to be reloaded.
        /// </summary>
        ///<param name="msg"></param>
        private void SystemConfigurationChangedMessageReceived(SystemConfigurationChangedMessage msg)
        {
            // A reload needs a configuration model, the stream-reset flag and a site match for
            // this cell's data source; a null message is ignored.
            if (msg?.SystemConfigurationModel != null && msg.RequiresStreamReset &&
                this._cellDataSourceHelper.IsConfigurationForDataSourceSite(msg.SystemConfigurationModel))
            {
                ReloadCellContentAsync(null, true).RunAsync();
            }
        }

        #endregion

        #region Mouse and Ptz Functionality
        public RelayCommand<MouseEventArgs> ToolBarOverlaysMouseEnterCommand { get; private set; }
        public RelayCommand<MouseEventArgs> ToolBarOverlaysMouseLeaveCommand { get; private set; }
        public RelayCommand<MouseEventArgs> PtzMouseLeftButtonUpCommand { get; private set; }

        private void AdjustPtzButtonsOnCellMouseEnter()
        {
            // The hover flag is set before the recompute because AdjustPtzButtonsVisibility reads
            // _isCellMouseHover for its Alt branch.
            _isCellMouseHover = true;
            AdjustPtzButtonsVisibility();
        }

        private void AdjustPtzButtonsOnCellMouseLeave()
        {
            _isCellMouseHover = false;
            AdjustPtzButtonsVisibility();
        }

        /// <summary>
        /// External camera storage always gives (false, false). For a PTZ source that can take
        /// commands, hover with Alt held gives (false, true), and otherwise any status but Stopped
        /// gives (true, false); Stopped keeps whatever was set before. A PTZ source that cannot
        /// take commands gives (false, true), and non-PTZ sources are not touched.
        /// </summary>
        private void AdjustPtzButtonsVisibility()
        {
            if (SelectedDataStorageSource == StorageSource.Excamera)
            {
                SetPtzButtonsVisibility(false, false);
                return;
            }
            if (DataSource != null && DataSource.IsPTZ)
            {
                if (CanExecutePtzCommand())
                {
                    // check for not mousePTZ capable -> already in mouse ptz ("ReadjustControlCapabilities")
                    // do not display ptz button during digital zoom operation
                    // do not display buttons if Alt is held down
                    if (_isCellMouseHover && KeysDown.IsAltKeyHeldDown())
                    {
                        SetPtzButtonsVisibility(false, true);
                    }
                    else if (Status != CameraPtzStatus.Stopped)
                    {
                        SetPtzButtonsVisibility(true, false);
                    }
                }
                else
                {
                    //It stopped working mouse is over the cell, reset the visibility
                    SetPtzButtonsVisibility(false, true);
                }
            }
        }
        
        /// <summary>
        /// Hovering the toolbar overlays stops the quiescence timer for as long as the pointer
        /// stays there.
        /// </summary>
        private void ExecuteToolBarOverlaysMouseEnterCommand(MouseEventArgs obj)
        {
            _isToolBarOverlaysHover = true;
            //stop timer down below
            _hideHoverControlsOnQuiescenceTimer.Stop();
        }

        /// <summary>
        /// Start is called only when the timer is not already enabled, so a countdown already in
        /// progress is not started again.
        /// </summary>
        private void ExecuteToolBarOverlaysMouseLeaveCommand(MouseEventArgs obj)
        {
            _isToolBarOverlaysHover = false;
            //not already reached quiescence? start timer
            if (!_hideHoverControlsOnQuiescenceTimer.Enabled)
            {
                _hideHoverControlsOnQuiescenceTimer.Start();
            }
        }

        /// <summary>
        /// anyOverlaySettings is true when the hover controls are visible or when both source names
        /// and the top bar are enabled; without preferences it stays false. The controller call is
        /// skipped when no controller is attached.
        /// </summary>
        private void SetOverlayVisibility(bool isOverlayVisible)
        {
            bool anyOverlaySettings = false;
            if (UserPreferences != null)
            {
                anyOverlaySettings = IsCellHoverControlsVisible ||
                                     (UserPreferences.ShowSourceNames && UserPreferences.ShowTopOverlayBar);
            }

            TucsonController?.SetOverlayVisibility(isOverlayVisible, anyOverlaySettings);
        }

        /// <summary>
        /// Function that controls whether to turn on or off the immersive PTZ position indicator frames. 
        /// </summary>
        private void SetImmersivePositionIndicator(bool show)
        {
            // Exceptions thrown on this call path are logged as warnings and not rethrown, so the
            // preference handler that called it goes on to the base handler.
            try
            {
                CellPtzHelper.PtzController.SetImmersivePositionIndicator(show).RunAsync();
            }
            catch (Exception exc)
            {
                Log.WarnException("Exception while setting the immersive position indicator", exc);
            }
        }
        #endregion

        #region Player Methods

        /// <summary>
        /// Replacing the view model cleans up the previous one first; a cleanup failure is logged
        /// and the replacement still proceeds. Assigning the same instance does nothing, so no
        /// cleanup, notification or storage update runs.
        /// </summary>
        public IDataSourceViewModel DataSourceViewModel
        {
            get { return _dataSourceViewModel; }
            private set
            {
                if (_dataSourceViewModel != value)
                {
                    try
                    {
                        _dataSourceViewModel?.Cleanup();                  
                    }
                    catch (Exception ex)
                    {
                        Log.Error("Could not cleanup", ex);
                    }
                    _dataSourceViewModel = value;
                    NotifyPropertyChanged("DataSourceViewModel");
                    NotifyPropertyChanged("PlaybackPermission");

                    // Update sources
                    UpdateDataSourceStorage(true).RunAsync();
                }
            }
        }

        /// <summary>
        /// Builds a new view model for the current data source on each call and, when a playback
        /// manager is available, seeds its clip range from that manager, so ZoomToFit has a range
        /// to work with at once.
        /// </summary>
        private DataSourceViewModel GetDataSourceViewModel()
        {
            var result = new DataSourceViewModel(DataSource, _bookmarkManager, _clipManager, Dispatcher);
            var manager = GetCurrentPlaybackManager();
            if (manager != null)
            {
                result.SetClipRange(manager.Range);
            }
            return result;
        }

        /// <summary>
        /// Each handler is removed before it is added, so repeated calls leave one subscription per
        /// event instead of stacking duplicates. Nothing is subscribed after cleanup, and each
        /// manager is handled on its own since either may be absent.
        /// </summary>
        public void RegisterForPlaybackManagerEvents()
        {
            if (IsCleanedUp) return;

            if (PlaybackManager != null)
            {
                PlaybackManager.DateTimeRangeChangedEvent -= PlaybackManager_DateRangeChanged;
                PlaybackManager.DateTimeRangeChangedEvent += PlaybackManager_DateRangeChanged;

                PlaybackManager.VcrModeChangedEvent -= PlaybackManager_VcrModeChanged;
                PlaybackManager.VcrModeChangedEvent += PlaybackManager_VcrModeChanged;

                PlaybackManager.PlaybackCommandFeedbackChanged -= PlaybackManager_PlaybackCommandFeedbackChanged;
                PlaybackManager.PlaybackCommandFeedbackChanged += PlaybackManager_PlaybackCommandFeedbackChanged;
            }

            if (_syncPlaybackManager != null)
            {
                SyncPlaybackManager.VcrModeChangedEvent -= SyncPlaybackManager_VcrModeChanged;
                SyncPlaybackManager.VcrModeChangedEvent += SyncPlaybackManager_VcrModeChanged;

                SyncPlaybackManager.PlaybackCommandFeedbackChanged -= SyncPlaybackManager_PlaybackCommandFeedbackChanged;
                SyncPlaybackManager.PlaybackCommandFeedbackChanged += SyncPlaybackManager_PlaybackCommandFeedbackChanged;

                SyncPlaybackManager.SyncPlaybackGroupChanged -= SyncPlaybackManager_SyncPlaybackGroupChanged;
                SyncPlaybackManager.SyncPlaybackGroupChanged += SyncPlaybackManager_SyncPlaybackGroupChanged;
            }
        }

        /// <summary>
        /// Removes subscriptions from both managers; each half checks its own manager for null.
        /// </summary>
        private void UnregisterForAllPlaybackManagerEvents()
        {
            UnregisterForPlaybackManagerEvents();
            UnregisterForSyncPlaybackManagerEvents();
        }

        private void UnregisterForPlaybackManagerEvents()
        {
            if (PlaybackManager != null)
            {
                // These must name the same handlers attached in the register method, or the
                // manager keeps delivering events to this cell.
                PlaybackManager.DateTimeRangeChangedEvent -= PlaybackManager_DateRangeChanged;
                PlaybackManager.VcrModeChangedEvent -= PlaybackManager_VcrModeChanged;
                PlaybackManager.PlaybackCommandFeedbackChanged -= PlaybackManager_PlaybackCommandFeedbackChanged;
            }
        }

        private void UnregisterForSyncPlaybackManagerEvents()
        {
            if (_syncPlaybackManager != null)
            {
                SyncPlaybackManager.VcrModeChangedEvent -= SyncPlaybackManager_VcrModeChanged;
                SyncPlaybackManager.PlaybackCommandFeedbackChanged -= SyncPlaybackManager_PlaybackCommandFeedbackChanged;
                SyncPlaybackManager.SyncPlaybackGroupChanged -= SyncPlaybackManager_SyncPlaybackGroupChanged;
            }
        }

        /// <summary>
        /// The work is handed back through TaskToAwait rather than run as async void, so the
        /// manager raising the event gets a task for the cell's work.
        /// </summary>
        private void SyncPlaybackManager_VcrModeChanged(VcrModeEventArgs args)
        {
            args.TaskToAwait = HandleSyncPlaybackVcrModeChangedAsync(args);
        }

        private async Task HandleSyncPlaybackVcrModeChangedAsync(VcrModeEventArgs args)
        {
            // Active PTZ is deactivated before playback input is taken, and only while sync
            // playback is active.
            if (CellPlaybackHelper.IsSyncPlaybackActive() && Status == CameraPtzStatus.Active)
                await DeactivatePtz();

            // Only the selected cell changes its wish for joystick or keyboard input; unselected
            // cells keep theirs.
            if (IsSelected)
            {
                if (CellPlaybackHelper.IsSyncPlaybackActive())
                    WantsJoystickOrKeyboardInput = true;
                else
                    WantsJoystickOrKeyboardInput = false;
            }

            // Input mode follows the VCR mode only once sync playback is triggered: any mode other
            // than Pause enters playback input, and Pause leaves it.
            if (CellPlaybackHelper.HasSyncPlaybackTriggered())
            {
                if (args.VcrMode != VcrMode.Pause)
                    EnterMode(CellInputMode.PlaybackInputMode);
                else
                    LeaveMode(CellInputMode.PlaybackInputMode);
            }
            AdjustPtzButtonsVisibility();
            UpdateRefreshRate();
            NotifyIsLiveChanged();

            //this will help update the time display with a higher frequency whenever we get a new frame when not in reverse
            UseHigherRefreshRateForTime(OVERLAY_REFRESH_RATE_DELAY, RefreshRate.Fast);
        }

        /// <summary>
        /// Every IsLive notification also refreshes the advanced analytics helper, keeping the two
        /// in step.
        /// </summary>
        private void NotifyIsLiveChanged()
        {
            this.NotifyPropertyChanged(nameof(IsLive));
            UpdateVideoCellAdvancedAnalyticsHelper();
        }

        private void PlaybackManager_VcrModeChanged(VcrModeEventArgs args)
        {
            args.TaskToAwait = HandleVcrModeChangedAsync(args);
        }

        /// <summary>
        /// Unlike the sync case, the cell always updates its input mode here, and on Pause it keeps
        /// joystick or keyboard input if it is still in PTZ mode.
        /// </summary>
        private async Task HandleVcrModeChangedAsync(VcrModeEventArgs args)
        {
            if (CellPlaybackHelper.IsSinglePlaybackActive() && Status == CameraPtzStatus.Active)
                await DeactivatePtz();

            if (args.VcrMode != VcrMode.Pause)
            {
                WantsJoystickOrKeyboardInput = true;

                EnterMode(CellInputMode.PlaybackInputMode);
            }
            else
            {
                LeaveMode(CellInputMode.PlaybackInputMode);
                if (!IsInPtzMode)
                    WantsJoystickOrKeyboardInput = false;
            }

            AdjustPtzButtonsVisibility();
            UpdateRefreshRate();
            NotifyIsLiveChanged();
        }

        private void PlaybackManager_PlaybackCommandFeedbackChanged(PlaybackCommandFeedback playbackCommandFeedback)
        {
            CurrentFeedback = playbackCommandFeedback;
        }

        /// <summary>
        /// Sync feedback is applied only when this cell's controller is part of the sync group;
        /// otherwise the cell keeps its current feedback.
        /// </summary>
        private void SyncPlaybackManager_PlaybackCommandFeedbackChanged(PlaybackCommandFeedback playbackCommandFeedback)
        {
            if (TucsonController != null && TucsonController.IsPartOfSyncPlaybackGroup)
            {
                CurrentFeedback = playbackCommandFeedback;
            }
        }

        /// <summary>
        /// Group membership changes can show or hide the VCR controls and change IsLive, so both
        /// are announced again.
        /// </summary>
        private void SyncPlaybackManager_SyncPlaybackGroupChanged(IReadOnlyList<ICanDoPlayback> syncPlaybackGroup)
        {
            NotifyPropertyChanged(nameof(IsCellVcrControlsVisible));
            NotifyIsLiveChanged();
        }

        /// <summary>
        /// Initializes timers on whichever managers exist; either one may be null.
        /// </summary>
        public override void InitializePlaybackManagerTimers()
        {
            if (PlaybackManager != null)
            {
                PlaybackManager.InitializeTimers();
            }

            if (_syncPlaybackManager != null)
            {
                SyncPlaybackManager.InitializeTimers();
            }
        }

        /// <summary>
        /// A new range reaches the data source view model, which ZoomToFit reads; the zoom itself
        /// is not recomputed here.
        /// </summary>
        private void PlaybackManager_DateRangeChanged(DateTimeRange range)
        {
            if (DataSourceViewModel == null)
            {
                return;
            }
            DataSourceViewModel.SetClipRange(range);
        }
        #endregion

        #region Cell Zoom Methods
        public double Zoom
        {
            get { return _zoom; }
            set
            {
                Set(ref _zoom, value, false, nameof(Zoom));
            }
        }

        /// <summary>
        /// Width changes of more than 3 recompute the zoom: 800 to 802 keeps it, 800 to 804
        /// recomputes it. The bottom controls are moved on every width change, and height-only
        /// changes do nothing.
        /// </summary>
        private void ExecuteSizeChangedCommand(SizeChangedEventArgs args)
        {
            if (args.WidthChanged)
            {
                if (Math.Abs(args.NewSize.Width - args.PreviousSize.Width) > 3.0)
                {
                    AdjustTimelineZoom(args.NewSize.Width);
                }
                AdjustBottomControlsLocation(args.NewSize.Width);
            }
        }

        public void AdjustTimelineZoom(double timelineWidth)
        {
            Zoom = ZoomToFit(timelineWidth);
        }

        /// <summary>
        /// Zoom is the width per hour of the clip range, clamped to 1–10000. For example, 800
        /// wide over 24 hours gives 800 / 24 = 33.3. A 90-minute range counts as 1.5 hours, so it
        /// gives 533.3.
        /// </summary>
        internal double ZoomToFit(double timelineWidth)
        {
            // 50 is returned when there is no data source view model or when the clip range is
            // empty or reversed.
            double zoom = 50.0;
            if (DataSourceViewModel == null)
            {
                return zoom;
            }
            DateTime start = DataSourceViewModel.ClipRange.Start;
            DateTime end = DataSourceViewModel.ClipRange.End;
            if (start < end)
            {
                var span = end - start;
                // Partial hours are kept. A range under one hour gives a value below 1, and the
                // upper clamp bounds the resulting zoom.
                double hour = span.TotalHours;
                zoom = timelineWidth / hour;

                //Clamp the zoom between its minimum value of 1.0 and its maximum value.
                zoom = Math.Max(zoom, 1.0);
                // Example: 800 wide over 0.05 hours gives 16000, clamped to 10000; 0.5 wide over
                // one hour gives 0.5, raised to 1 by the line above.
                zoom = Math.Min(zoom, 10000);
            }
            return zoom;
        }

        /// <summary>
        /// Determines whether bottom controls in a video cell is wrapped to make room for cell title
        /// </summary>
        public bool BottomControlsWrapped
        {
            get { return _bottomControlsWrapped; }
            set { Set(ref _bottomControlsWrapped, value, false, "BottomControlsWrapped"); }
        }

        /// <summary>
        /// Determines whether top controls in a video cell is wrapped to make room for cell title
        /// </summary>
        public bool TopControlsWrapped
        {
            get { return _topControlsWrapped; }
            set { Set(ref _topControlsWrapped, value, false, "TopControlsWrapped"); }
        }
        #endregion
    }
}
