/*
 * Extends the video cell view model with control wrapping, alarm overlay updates, PTZ error
 * handling, bookmark navigation, an on-demand event viewer and plugin shutdown support. A width
 * change enters through AdjustForCellViewSizeChanged, which sets the two wrap flags before the
 * base class handles it. Alarm status messages for the tracked data source are passed to a
 * delayer, which rebuilds the alarm models and keeps each alarm's expanded state. Bookmark jumps
 * ask the playback helper for the current manager and group, filter the bookmark manager's list by
 * source and time, then seek. Shutdown members delegate to PluginViewModel and raise
 * ReadyForShutdown.
 */
#region Using Directives

using GalaSoft.MvvmLight;
using GongSolutions.Wpf.DragDrop.Utilities;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Converters;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.DataTypes;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.Interfaces.Dimensions;
using Dranetia.Phoenix.PluginHost;
using Dranetia.Phoenix.UI.Alerts;
using Dranetia.Phoenix.UI.Cell.Alarms;
using Dranetia.Phoenix.UI.Cell.Analytics;
using Dranetia.Phoenix.UI.Cell.Notification;
using Dranetia.Phoenix.UI.Cell.Plugin;
using Dranetia.Phoenix.UI.Cell.Ptz;
using Dranetia.Phoenix.UI.Cell.Ptz.Mouse;
using Dranetia.Phoenix.UI.Dialogs;
using Dranetia.Phoenix.UI.Events;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Playback.Scrubber;
using Dranetia.Phoenix.UI.Tucson.Controls;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Tucson.Core.Messages;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Shutdown;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Exceptions;
using Dranetia.Serenity.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Dranetia.Phoenix.UI.Tucson.SourceManagers;
using Dranetia.Phoenix.Common.Threading;

#endregion Using Directives

namespace Dranetia.Phoenix.UI.Cell
{
    public partial class VideoCellViewModelBase : CellViewModelBase, ICanPtz, ICanMousePtz, IHaveTucsonController, IHaveSize, ICanDoPlayback,
                                                  INotifyPropertyChanged, ICanCleanup, IEditBookmarkView, IReceiveStreamMessages, IHaveElement, ICanShutdown, IActionableItem, ICanToggleFullScreen, IHaveEscapeKeyHandler, IHaveAuxAndRelays, ICellAdvancedAnalyticsSupport
    {
        /// <summary>
        /// Falls back to FORWARD_PLAY when no playback manager exists, so bindings always receive a
        /// mode.
        /// </summary>
        public Common.Constants.VcrMode CurrentVcrMode => PlaybackManager?.CurrentVcrMode ?? Common.Constants.VcrMode.FORWARD_PLAY;

        /// <summary>
        /// The setter stores the value in the base class first, because every later step reads it
        /// back through the getter.
        /// </summary>
        public override bool IsCellHoverControlsVisible
        {
            get => base.IsCellHoverControlsVisible;

            set
            {
                base.IsCellHoverControlsVisible = value;
                NotifyPropertyChanged(nameof(IsCellHoverControlsVisible));
                // IsCellVcrControlsVisible is derived from this property, so it is notified here
                // as well.
                NotifyPropertyChanged(nameof(IsCellVcrControlsVisible));
                // PTZ zoom updates are switched on only while the hover controls are showing.
                CellPtzHelper.PtzController.Zoom.ZoomUpdatesEnabled = IsCellHoverControlsVisible;

                // Hiding the controls also clears this flag, and the setter notifies on every change.
                IsFullViewEnabled = value;
            }
        }


        /// <summary>
        /// 9-11179: Show/Hide the cell playback buttons via the same logic that is applied to the UI cell VCR controls.
        /// </summary>
        public bool IsCellVcrControlsVisible => (IsCellHoverControlsVisible && !CellPlaybackHelper.HasSyncPlaybackTriggered()) || CellPlaybackHelper.IsSinglePlaybackActive();

        /// <summary>
        /// 3-18648: Hide the UI cell playback buttons in Join 'User does not have playback permission' mode.
        /// </summary>
        public bool PlaybackPermission => CellPlaybackHelper.HasPlaybackPermission();


        #region Wrap responsiveness when needed

        /// <summary>
        /// 9-9381: Controls overlaying the live View of a Video Cell may wrap groups of buttons to the next line of the header and footer, if appropriate.
        /// </summary>
        /// <param name="parentCellViewWidth"></param>
        private void AdjustBottomControlsLocation(double parentCellViewWidth)
        {
            // The bound is inclusive: a width of 460 wraps the footer and 461 does not.
            if (parentCellViewWidth <= 460d)
            {
                BottomControlsWrapped = true;
                return;
            }

            BottomControlsWrapped = false;
        }


        /// <summary>
        /// 9-9381: Controls overlaying the live View of a Video Cell may wrap groups of buttons to the next line of the header and footer, if appropriate.
        /// </summary>
        /// <param name="parentCellViewWidth"></param>
        private void AdjustTopControlsLocation(double parentCellViewWidth)
        {
            // The header wraps at a smaller width than the footer. Between 401 and 460, only the
            // footer wraps; at 400 or below, both wrap.
            if (parentCellViewWidth <= 400d)
            {
                TopControlsWrapped = true;
                return;
            }

            TopControlsWrapped = false;
        }


        protected override void AdjustForCellViewSizeChanged(double parentCellViewWidth)
        {
            // Both wrap flags are updated before the base class handles the new width.
            AdjustTopControlsLocation(parentCellViewWidth);
            AdjustBottomControlsLocation(parentCellViewWidth);

            base.AdjustForCellViewSizeChanged(parentCellViewWidth);
        }

        #endregion Wrap responsiveness when needed


        #region Playback

        public IPlaybackManager GetCurrentPlaybackManager()
        {
            return CellPlaybackHelper.GetCurrentPlaybackManager();
        }

        public bool IsPlaybackMode()
        {
            // Also requires the last input mode to be playback. A cell whose helper reports
            // playback while in navigation input returns false here but true from IsPlaybackSet.
            return CellPlaybackHelper.IsPlaybackMode() && LastInputMode == CellInputMode.PlaybackInputMode;
        }

        public bool IsPlaybackSet()
        {
            return CellPlaybackHelper.IsPlaybackMode();
        }

        #endregion Playback

        private void AlarmStatusMessageReceived(AlarmStatusMessage msg)
        {
            // DataSource.ID is compared ordinally. A cell with no data source drops every message.
            if (DataSource == null || !String.Equals(msg.DataSourceID, DataSource.ID))
            {
                //Ignore any messages for a source we're not tracking.
                return;
            }
            // The rebuild runs through _alarmStatusMessageReceivedDelayer instead of inline.
            _alarmStatusMessageReceivedDelayer.Execute(() =>
            {
                // Indexes the current alarm models by Key so that their UI state can be carried
                // over. A null Alarms list gives a null lookup, and no state is copied.
                var previousLookup = Alarms?.ToDictionary(a => a.Key);
                // A message with a null Alarms list sets Alarms to null, not to an empty list.
                Alarms = msg.Alarms?.Select(a =>
                {
                    var alarm = new CellAlarmModel(a);
                    // Keeps an alarm that the user expanded expanded when a new status for the
                    // same key arrives. New keys start with the model's default state.
                    if (previousLookup?.TryGetValue(a.GetKey(), out var previous) == true)
                    {
                        alarm.IsExpanded = previous.IsExpanded;
                    }

                    return alarm;
                }).ToList();
                
                // update the lower refresh rate only if refresh is required
                var previousAlarmCount = PreviousAlarms?.Count ?? 0;
                var currentAlarmCount = Alarms?.Count ?? 0;
                // The test passes whenever either count is nonzero. For example, 0 and 0 skip the
                // refresh, while 2 and 2 still refresh because their sum is 4.
                if (currentAlarmCount != previousAlarmCount || currentAlarmCount + previousAlarmCount != 0)
                {
                    UseHigherRefreshRateForTime(OVERLAY_REFRESH_RATE_DELAY, RefreshRate.Twice);
                }
            });
        }

        #region Alarms

        /// <summary>
        /// Flags whether the playback scrubber is expanded. The scrubber expands when the user is not
        /// sighted it, in order to show the timeline. This helper flag can be used to manage expanding
        /// the scrubber in cases where it is more convenient to track the mouse state on a different
        /// control.
        /// </summary>
        public bool PlaybackScrubberIsExpanded
        {
            get => _playbackScrubberIsExpanded;
            set => Set(ref _playbackScrubberIsExpanded, value);
        }

        /// <summary>
        /// After the base handling and a debug log, Serenity errors may end the PTZ session and are
        /// mapped to a cell notification. Any other exception is logged as a warning and shows the
        /// generic PTZ-unavailable message.
        /// </summary>
        public override void ExceptionCellNotificationConverter(Exception ex)
        {
            base.ExceptionCellNotificationConverter(ex);
            Log.DebugException(ex);

            if (ex is SerenityException)
            {
                var serEx = ex as SerenityException;
                // Locked and MaxPresetExceeded leave the PTZ session running and only show a
                // message. Every other Serenity code, including LockedToWaiting, stops PTZ and
                // returns the cell to navigation input first.
                if (serEx.Code != SerenityCode.MaxPresetExceeded && serEx.Code != SerenityCode.Locked)
                {
                    CellPtzHelper.Stop();
                    SetPtzButtonsVisibility(true, false);

                    WantsJoystickOrKeyboardInput = false;
                    Status = CameraPtzStatus.Stop;
                    LeaveMode(CellInputMode.NavigationInputMode);
                }

                switch (serEx.Code)
                {
                    case SerenityCode.HttpError:
                        // Only a 503 response shows a message. Other HTTP codes still stop PTZ
                        // through the block above, but without any notification.
                        if (serEx.HttpCode == System.Net.HttpStatusCode.ServiceUnavailable)
                        {
                            DisplayCellNotificationMessageReceived(new DisplayCellNotificationMessage(PhoenixStrings.PtzCommandFailed, CellInfo.Id));
                        }

                        break;
                    case SerenityCode.Locked:
                        DisplayCellNotificationMessageReceived(new DisplayCellNotificationMessage(PhoenixStrings.PtzCameraLocked, CellInfo.Id));
                        break;
                    case SerenityCode.LockedToWaiting:
                        DisplayCellNotificationMessageReceived(new DisplayCellNotificationMessage(PhoenixStrings.PtzCameraLocked, CellInfo.Id));
                        break;
                    case SerenityCode.LiveIsDown:
                        DisplayCellNotificationMessageReceived(new DisplayCellNotificationMessage(PhoenixStrings.PtzCameraUnavailable, CellInfo.Id));
                        break;
                    case SerenityCode.MaxPresetExceeded:
                        DisplayCellNotificationMessageReceived(new DisplayCellNotificationMessage(PhoenixStrings.PtzNeedOverride, CellInfo.Id));
                        break;
                    case SerenityCode.PtzUnauthorized:
                        DisplayCellNotificationMessageReceived(new DisplayCellNotificationMessage(PhoenixStrings.PtzUnauthorized, CellInfo.Id));
                        break;
                    // Codes not listed stop PTZ without showing a message.
                    default:
                        break;
                }
            }
            else
            {
                Log.Warn(ex.Message);
                DisplayCellNotificationMessageReceived(new DisplayCellNotificationMessage(PhoenixStrings.PtzUnavailable, CellInfo.Id));
            }
        }

        #endregion PTZ Controls
        private void SetAggregatedSiteTooltipText()
        {
            // Non-aggregated sources leave the tooltip text unchanged. An aggregated source with
            // no member name formats the tooltip with an empty site name.
            if (DataSource != null && DataSource.IsAggregated)
            {
                var siteName = DataSource?.Member?.Name ?? string.Empty;
                CameraFromAggregatedSiteTooltipText = string.Format(PhoenixStrings.CameraFromAggregatedSiteTooltip, siteName);
            }
        }
        
        public string CameraFromAggregatedSiteTooltipText
        {
            get => _cameraFromAggregatedSiteTooltipText;
            set
            {
                _cameraFromAggregatedSiteTooltipText = value;
                NotifyPropertyChanged(nameof(CameraFromAggregatedSiteTooltipText));
            }
        }

        private void ExecuteInvestigateCommand()
        {
            // Does nothing when the cell has no parent detail or container.
            if (ParentDetail != null && ParentDetail.ContainerViewModel != null)
            {
                ParentDetail.ContainerViewModel.ExecuteInvestigateCellElement(this);
            }
        }

        private void ExecuteInvestigateDistributedStorageCellElementCommand()
        {
            _workspaceManager.LoadInvestigationWindowForOnboardCameraStorage(DataSource);
        }

        private void ExecuteMouseLeaveOncamStorageBtnCommand(MouseEventArgs obj)
        {
            // Leaving the button restarts the show timer and releases the scrubber, unless pixel
            // search is still holding it open.
            StartShowHoverControlsTimer();
            SetPlaybackScrubberStayExpanded(isMouseOverOncamStorageButton: false);
        }

        private void ExecuteMouseEnterOncamStorageBtnCommand(MouseEventArgs obj)
        {
            // Entering the button forces the hover controls visible and stops the leave and show
            // timers. It then restarts the quiescence timer from zero by stopping it before
            // starting it.
            IsCellHoverControlsVisible = true;
            StopHideHoverControlsOnLeaveTimer();
            StopShowHoverControlsTimer();
            StopHideHoverControlsOnQuiescenceTimer();
            StartHideHoverControlsOnQuiescenceTimer();
            SetPlaybackScrubberStayExpanded(isMouseOverOncamStorageButton: true);
        }

        /// <summary>
        /// StayExpanded is true if either the mouse is over the on-camera storage button or pixel
        /// search is enabled. Leaving the button therefore keeps the scrubber expanded while pixel
        /// search is on. Without a scrubber, this does nothing.
        /// </summary>
        public void SetPlaybackScrubberStayExpanded(bool isMouseOverOncamStorageButton)
        {
            if (PlaybackManager?.ScrubberViewModel == null)
            {
                return;
            }

            PlaybackManager.ScrubberViewModel.StayExpanded = isMouseOverOncamStorageButton || PixelSearchViewModel.IsEnabled;
        }
        
        private void ExecuteToggleEventViewerCommand()
        {
            SetIsEventViewerVisible(!IsEventViewerVisible);
        }

        /// <summary>
        /// Set returns true only when the value changes, so repeating the current value creates and
        /// cleans up nothing.
        /// </summary>
        private void SetIsEventViewerVisible(bool isEventViewerVisible)
        {
            if (Set(ref _isEventViewerVisible, isEventViewerVisible, nameof(IsEventViewerVisible)))
            {
                if (isEventViewerVisible)
                {
                    // The event viewer is built on the first show. Initialize is started with
                    // RunAsync and is not awaited, so the view model is assigned before loading
                    // finishes.
                    if (CellEventViewerViewModel == null)
                    {
                        var logger = CommonViewModelLocator.Resolve<Dranetia.Phoenix.Interfaces.Log.ILogger>();
                        var dataAdapter = new Shared.EventViewer.Services.CellEventViewerDataAdapter(_securityManager, logger);
                        var viewModel = new Shared.EventViewer.Views.CellEventViewerViewModel(dataAdapter, _globalWindowManager, logger);
                        viewModel.Initialize(_securityManager.SerSystem, _dataSource?.DeviceId, _dataSource?.EmbeddedDevice?.Name).RunAsync();
                        CellEventViewerViewModel = viewModel;
                    }
                }
                else
                {
                    // Hiding cleans up the viewer and drops it, so the next show builds and
                    // initializes a fresh one.
                    CellEventViewerViewModel?.Cleanup();
                    CellEventViewerViewModel = null;
                }
            }
        }

        /// <summary>
        /// Raised by RaiseReadyForShutdown, with this cell as the shutdown object.
        /// </summary>
        public event EventHandler<ShutdownObjectEventArgs> ReadyForShutdown;

        #region Edit Bookmark

        public IAsyncCommand<System.Windows.Controls.ContextMenu> ShowAddBookmarkPopupCommand { get; set; }
        public IAsyncCommand SaveBookmarkCommand { get; set; }
        public IAsyncCommand DeleteBookmarkCommand { get; set; }
        public GalaSoft.MvvmLight.Command.RelayCommand CancelBookmarkCommand { get; set; }
        public IAsyncCommand LoadThumbnailCommand { get; set; }

        public bool HasAddBookmarkPermission
        {
            get => _hasAddBookmarkPermission;
            set => Set(ref _hasAddBookmarkPermission, value);
        }
        
        public bool HasAddPrivateBookmarkPermission
        {
            get => _hasAddPrivateBookmarkPermission;
            set => Set(ref _hasAddPrivateBookmarkPermission, value);
        }
        
        public bool ShouldDisableBookmarkAndSnapshotOnStreamError
        {
            get => _shouldDisableBookmarkAndSnapshotOnStreamError;
            set
            {
                // An unchanged value raises no notification and queues no work.
                if (_shouldDisableBookmarkAndSnapshotOnStreamError != value)
                {
                    _shouldDisableBookmarkAndSnapshotOnStreamError = value;
                    NotifyPropertyChanged(nameof(ShouldDisableBookmarkAndSnapshotOnStreamError));
                    // CanExecute refreshes are queued on the dispatcher, so the bookmark and
                    // snapshot buttons re-evaluate on the UI thread. The snapshot command is
                    // skipped when there is no snapshot view model.
                    Dispatcher.InvokeAsync(() =>
                    {
                        ShowAddBookmarkPopupCommand.RaiseCanExecuteChanged();
                        SnapshotViewModel?.SnapshotCommand.RaiseCanExecuteChanged();
                    });
                }
            }
        }

        public bool HasDeleteBookmarkPermission
        {
            get => _hasDeleteBookmarkPermission;
            set => Set(ref _hasDeleteBookmarkPermission, value);
        }

        public bool HasLockBookmarkPermission
        {
            get => _hasLockBookmarkPermission;
            set => Set(ref _hasLockBookmarkPermission, value);
        }

        public BookmarkModel EditBookmark
        {
            get => _editBookmark;
            set
            {
                // Only an actual change logs the bookmark name and refreshes the delete
                // permission. That refresh is started and not awaited.
                if (Set(ref _editBookmark, value))
                {
                    Log.Debug("EditBookmark=" + _editBookmark?.DisplayName);
                    UpdateDeleteBookmarkPermission().RunAsync();
                }
            }
        }

        public bool EditBookmarkStaysOpen
        {
            get => _editBookmarkStaysOpen;
            set => Set(ref _editBookmarkStaysOpen, value);
        }

        public void ToggleEditBookmarkView()
        {
            // Guard so we won't open edit/add bookmark in wrong modes
            if (!HasAddBookmarkPermission)
            {
                return;
            }

            // A bookmark being edited is cancelled. Otherwise the add popup opens with a null
            // context menu argument.
            if (EditBookmark != null && EditBookmark.IsEditing)
            {
                CancelBookmarkCommand.Execute(null);
            }
            else
            {
                ShowAddBookmarkPopupCommand.Execute(null);
            }
        }

        public void JumpToPreviousBookmark()
        {
            // Without a current playback manager there is nothing to seek, so the call returns.
            var manager = CellPlaybackHelper.GetCurrentPlaybackManager();
            if (manager == null)
            {
                return;
            }

            // take 2 seconds off the current playback time so we don't play the current bookmark if there happens to be one exactly here
            var playbackTime = manager.Position;
            var playbackGroup = CellPlaybackHelper.GetCurrentPlaybackGroup();
            // Worked example: a position of 10:00:05 gives a rangeEnd of 10:00:03. A bookmark at
            // 10:00:04 is then skipped, and the latest bookmark strictly before 10:00:03 is
            // chosen.
            var previousBookmark = GetBookmarks(playbackGroup, rangeEnd: playbackTime.AddSeconds(-2))
                .OrderByDescending(b => b.Time)
                .FirstOrDefault();

            if (previousBookmark == null)
            {
                return;
            }

            // If no bookmark is found, playback does not move.
            manager.JumpToTime(previousBookmark.Time);
        }

        public void JumpToNextBookmark()
        {
            var manager = CellPlaybackHelper.GetCurrentPlaybackManager();
            if (manager == null)
            {
                return;
            }

            var playbackTime = manager.Position;
            var playbackGroup = CellPlaybackHelper.GetCurrentPlaybackGroup();
            // rangeStart is exclusive. At a position of 10:00:05, a bookmark at exactly 10:00:05
            // is skipped and the earliest later one, such as 10:00:06, is chosen.
            var nextBookmark = GetBookmarks(playbackGroup, rangeStart: playbackTime)
                .OrderBy(b => b.Time)
                .FirstOrDefault();

            if (nextBookmark == null)
            {
                return;
            }

            manager.JumpToTime(nextBookmark.Time);
        }

        /// <summary>
        /// Returns the bookmark manager's bookmarks whose data source is in the given list and
        /// whose time lies strictly between the bounds. A null bound leaves that side open. Results
        /// are not ordered, so callers sort them.
        /// </summary>
        private IList<BookmarkModel> GetBookmarks(List<ISerDataSource> dataSources, DateTime? rangeStart = null, DateTime? rangeEnd = null)
        {
            var results = new List<BookmarkModel>();
            // A null or empty source list returns an empty list, not null. Callers can therefore
            // apply OrderBy and FirstOrDefault directly.
            if (dataSources == null || !dataSources.Any())
            {
                return results;
            }

            // Matching uses only the sources' IDs.
            var dataSourceIDs = dataSources.Select(ds => ds.ID).ToList();

            results = _bookmarkManager.Bookmarks
                .Where(bm =>
                {
                    //  filter only selected data sources
                    if (!dataSourceIDs.Contains(bm.DataSourceId))
                    {
                        return false;
                    }

                    if (rangeStart != null && bm.Time <= rangeStart)
                    {
                        return false;
                    }

                    if (rangeEnd != null && bm.Time >= rangeEnd)
                    {
                        return false;
                    }

                    return true;
                })
                .ToList();

            return results;
        }

        #endregion Edit Bookmark

        /// <summary>
        /// Disables cell hover controls spinning/flashing while driving PTZ of ImageMap
        /// </summary>
        public bool KeepCellHoverControlsVisible { get; set; }

        /// <summary>
        /// Disables cell hover controls spinning/flashing while driving PTZ of ImageMap
        /// </summary>
        public bool KeepCellHoverControlsHidden { get; set; }

        #region IHaveSize

        /// <summary>
        /// Reports the overlay's rendered size. Returns Size.Empty when there is no element or when
        /// reading the visual throws InvalidOperationException.
        /// </summary>
        public Size GetSize()
        {
            if (Element != null)
            {
                try
                {
                    return Element.Overlay.Visual.RenderSize;
                }
                catch (InvalidOperationException)
                {
                }
            }
            return Size.Empty;
        }

        private void MousePtzManager_MouseReleased(object sender, EventArgs e)
        {
            // Release clears only the keep-hidden flag and the scrubber's mouse suppression. The
            // hover controls are not made visible again here.
            KeepCellHoverControlsHidden = false;

            if (PlaybackManager.ScrubberViewModel != null)
            {
                PlaybackManager.ScrubberViewModel.IgnoreMouse = false;
            }
        }

        private void MousePtzManager_MouseCaptured(object sender, EventArgs e)
        {
            // While the mouse is captured for PTZ, the hover controls are hidden and held hidden,
            // and the scrubber ignores the mouse.
            KeepCellHoverControlsHidden = true;
            IsCellHoverControlsVisible = false;

            if (PlaybackManager.ScrubberViewModel != null)
            {
                PlaybackManager.ScrubberViewModel.IgnoreMouse = true;
            }
        }

        #endregion

        public void OnException(Exception exception)
        {
            // Routes errors into the same PTZ notification mapping as
            // ExceptionCellNotificationConverter.
            ExceptionCellNotificationConverter(exception);
        }

        public void RefreshClips()
        {
            // Skipped when there is no playback manager.
            PlaybackManager?.ScrubberViewModel.RefreshClips();
        }

        public bool ToggleSourceTooltip
        {
            get => _toggleSourceTooltip;
            private set
            {
                _toggleSourceTooltip = value;
                NotifyPropertyChanged("ToggleSourceTooltip");
            }
        }

        public void ExecuteToggleSourceTooltip()
        {
            ToggleSourceTooltip = true;
        }

        public void ExecuteCloseSourceTooltip()
        {
            ToggleSourceTooltip = false;
        }

        public void ToggleStatsViewVisibility()
        {
            ShowVideoStatsOverlay = !ShowVideoStatsOverlay;
        }

        /// <summary>
        /// Only immersive devices report true. A null DataSource or DeviceInfo gives false.
        /// </summary>
        public bool IsMousePtzAlwaysOn => DataSource?.DeviceInfo?.IsImmersive == true;

        public Guid Id => CellInfo.Id;

        private bool IsImmersiveCellDragModifierPressed =>
            Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt);

        public override bool CanStartDrag(FrameworkElement source)
        {
            // A cell that is cleaning up never starts a drag.
            if (IsCleaningUp)
            {
                return false;
            }
            // An open jump-to-time popup blocks dragging, as does an active scrubber drag below.
            var canStartDrag = base.CanStartDrag(source) && !CellVcrControlsViewModel.JumpToTimePopupIsOpen;

            if (PlaybackManager?.ScrubberViewModel?.IsDragging == true)
            {
                return false;
            }

            // On immersive cells, a drag starts only while either Alt key is held. Other cells use
            // the base result.
            return IsMousePtzAlwaysOn ? canStartDrag && IsImmersiveCellDragModifierPressed : canStartDrag;
        }

        IPtzController ICanPtz.PtzController => CellPtzHelper.PtzController;
        public bool IsPrimaryControllerActive => CellPtzHelper.IsPrimaryControllerActive;
        /// <summary>
        /// PTZ is reported unavailable while pixel search is enabled.
        /// </summary>
        bool ICanPtz.IsPtzAvailable => !PixelSearchViewModel.IsEnabled;

        void ICanPtz.TurnPtzOn()
        {
            Enter();
        }

        public bool IsFullViewEnabled
        {
            get => _isFullViewEnabled;
            set
            {
                if (_isFullViewEnabled != value)
                {
                    _isFullViewEnabled = value;
                    NotifyPropertyChanged(nameof(IsFullViewEnabled));
                }
            }
        }

        /// <summary>
        /// Returns -1 when there is no Tucson controller.
        /// </summary>
        int IHaveElement.ID => (int?)TucsonController?.Id ?? -1;

        public bool IsCleaningUp { get; private set; }

        protected override string GetTooltipForTrigerPressetButton()
        {
            // Shows the disabled tooltip when no preset is available.
            if (!IsPresetAvailable)
            {
                return PhoenixStrings.CellCallUpTriggerPresetDisabledToolTip;
            }

            return PhoenixStrings.CellCallUpTriggerPresetToolTip;
        }

        public string Name => PluginViewModel.Plugin?.Name ?? string.Empty;

        /// <summary>
        /// The primary action reads the plugin state before shutting the plugin down, so the state
        /// is stored before shutdown begins.
        /// </summary>
        public Func<bool, Task> PrimaryAction => PrimaryActionImpl;

        /// <summary>
        /// The secondary action forces the plugin to shut down.
        /// </summary>
        public Action<bool> SecondaryAction => PluginViewModel.ForceShutdown;

        public PhxShutdownStatus ShutdownStatus
        {
            get => PluginViewModel.ShutdownStatus;
            set => PluginViewModel.ShutdownStatus = value;
        }

        public bool HasPlugin => PluginViewModel.HasPlugin;

        public bool HasVideo
        {
            get => _hasVideo;
            set => Set(ref _hasVideo, value);
        }

        public ICommand CloseCommand { get; }

        public string DataSourceID => DataSource?.ID;

        public MousePtzManager MousePtzManager => _mousePtzManager;

        private async Task PrimaryActionImpl(bool cancelClose)
        {
            // Stores the state in CellInfo.PluginState, then passes cancelClose through to the
            // plugin shutdown.
            await GetPluginState();
            await PluginViewModel.ShutdownPlugin(cancelClose);
        }

        public async Task GetPluginState()
        {
            CellInfo.PluginState = await PluginViewModel.GetPluginState();
        }

        public void ToggleFullScreen()
        {
            TogglePluginFullscreen();
        }

        protected void TogglePluginFullscreen()
        {
            // The maximize command is queued on the dispatcher and runs asynchronously.
            // ToggleFullScreen returns before the cell is maximized.
            Dispatcher.InvokeAsync(() => { MaximizeCellCommand.Execute(null); });
        }

        public void ResetState()
        {
            PluginViewModel.ResetState();
        }

        public void EscKeyPressed()
        {
            // Escape releases joystick and keyboard input only during absolute focus. In any other
            // PTZ status it does nothing.
            if (Status == CameraPtzStatus.FocusAbsolute)
            {
                WantsJoystickOrKeyboardInput = false;
            }
        }

        public void RaiseReadyForShutdown()
        {
            // HasPlugin is notified before subscribers are told that the cell is ready for
            // shutdown.
            NotifyPropertyChanged(nameof(HasPlugin));
            ReadyForShutdown?.Invoke(this, new ShutdownObjectEventArgs(this));
        }

        public async Task SaveState()
        {
            // With no plugin loaded, an empty string is stored as the plugin state.
            CellInfo.PluginState = await (PluginViewModel.Plugin?.GetState() ?? Task.FromResult(""));
        }

        /// <summary>
        /// The base implementation does nothing.
        /// </summary>
        protected virtual void ExecuteCloseCommand()
        {
        }

        protected override void OnCellLoadFailure()
        {
            // A timeout error is recorded only if the video never showed and no error message is
            // present yet; the loading task is then completed with false.
            if (!_videoShowing.Task.IsCompleted && StreamErrorMessage == NoErrorStreamMessage.Instance)
            {
                StreamErrorMessage = new AdHocStreamErrorMessage(StreamError.REQUEST_TIMEOUT);
            }

            // The cell is marked cancelled and the load completes with false in every case.
            // TrySetResult leaves an already-completed load as it was.
            IsCancelled = true;
            _loadingSource.TrySetResult(false);
        }

    }
}
