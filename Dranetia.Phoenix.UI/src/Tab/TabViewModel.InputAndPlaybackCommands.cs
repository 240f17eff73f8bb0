/*
 * Keyboard and toolbar command handlers for a tab: sending the tab to another destination,
 * switching the selected cell between navigation, PTZ and playback input, disconnecting cells,
 * synchronized playback across cells, VCR-style playback controls and video overlays. Nearly every
 * handler starts from GetSelectedCellViewModel and returns early when the cell is missing or of
 * the wrong kind. User-initiated playback actions first go through OnPerformingUserPlaybackAction,
 * and the action is skipped when it returns false. Handlers that change shared playback or sync
 * state then call ProcessSendCollabTabNotification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Dranetia.Phoenix.Common.Components.CustomTabControl;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Cell.Maps;
using Dranetia.Phoenix.UI.Cell.Ptz;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.DragDrop;
using Dranetia.Phoenix.UI.Util.Keyboard;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Tab
{
    public partial class TabViewModel : TabViewModelBase, IDropTarget, ICellParentTabViewModel, ICustomTabControlViewModel, ITabViewModel
    {
        /// <summary>
        /// Async void because it is a command handler, so any exception thrown after the first
        /// await is not returned to a caller. The destination check only runs when no
        /// SavedViewLauncher device is known; a null Resources collection counts as none, because
        /// of the "!= true" comparison.
        /// </summary>
        private async void ExecuteTabSendCommand()
        {
            if (_securityManager.Repository.Devices.Resources?.Any(dev => dev.DeviceType == DeviceType.SavedViewLauncher) != true)
            {
                // When no launcher device exists, UI or monitor devices are the only remaining
                // destinations, so an empty list ends the send with an error dialog instead of a
                // send that has nowhere to go.
                bool? hasUiOrMonitorDevices = (await _securityManager.Repository.Devices.GetUiAndMonitorDevicesAsync()).Any();
                if (!hasUiOrMonitorDevices.GetValueOrDefault())
                {
                    var model = new ErrorDialogViewModel(PhoenixStrings.ErrorLabel, PhoenixStrings.NoDestinationsFound);
                    _globalWindowManager.ShowErrorDialog(model);
                    return;
                }
            }

            // Collaborative tabs are sent as they are. Other tabs are sent as a clone that carries
            // each video cell's current playback position.
            ITabDefinitionModel tabDefinition = TabDefinition.IsCollaborative ? TabDefinition : GetStandardTabToSendWithSendTo();

            _sendToHelper.SendTabToSavedViewLauncher(tabDefinition, SavedViewLauncherPosition.ACTIVE_TAB);
        }

        /// <summary>
        /// Builds a copy of the tab definition with every video cell's playback state captured at
        /// this moment. The live TabDefinition is never modified; only the clone and the cloned
        /// cell infos change.
        /// </summary>
        private TabDefinitionModel GetStandardTabToSendWithSendTo()
        {
            var tabClone = (TabDefinitionModel)TabDefinition.Clone();
            // An empty TabID marks a tab that has no saved identity. The clone gets a generic name
            // that depends on whether it is an investigation tab, and is then prepared for
            // serialization against this view model.
            if (tabClone.TabID == Guid.Empty)
            {
                tabClone.Name = tabClone.Tab.TabType == TabType.INVESTIGATION
                    ? PhoenixStrings.CurrentInvestigationTabText
                    : PhoenixStrings.CurrentTabText;
                tabClone.PrepareForSerialization(this);
            }

            foreach (CellViewModelBase cellViewModel in CellViewModels)
            {
                if (cellViewModel is VideoCellViewModelBase videoCellViewModel
                    && videoCellViewModel.CellInfo != null)
                {
                    // The state is read from whichever playback manager is currently active, which
                    // is either the sync manager or the cell's own manager.
                    ISerPlaybackState playbackState = videoCellViewModel.GetCurrentPlaybackManager().GetPlaybackState();

                    var cellInfo = videoCellViewModel.CellInfo.Clone() as ISerCell;

                    // The state goes into the slot that matches the cell's mode, so the receiver
                    // can tell sync playback from single-cell playback.
                    if (videoCellViewModel.CellPlaybackHelper.HasSyncPlaybackTriggered())
                    {
                        cellInfo.SyncPlaybackState = playbackState;
                    }
                    else
                    {
                        cellInfo.SinglePlaybackState = playbackState;
                    }

                    // CellDefinition.Index selects the slot in the cloned cell list. For example,
                    // index 3 against a list of 2 cells is only logged, and that cell keeps its
                    // original, uncaptured info.
                    int index = (int)cellViewModel.CellDefinition.Index;
                    if (index >= tabClone.Tab.Cells.Count)
                    {
                        Log.Debug($"index {index} is out of range for cloned tab cells count {tabClone.Tab.Cells.Count}");
                    }
                    else
                    {
                        // Remove followed by insert swaps the entry in place, so the list length
                        // and the positions of other cells stay the same.
                        tabClone.Tab.Cells.RemoveAt(index);
                        tabClone.Tab.Cells.Insert(index, cellInfo);
                    }
                }
            }

            return tabClone;
        }

        public void ExecuteActivatePtzCommand()
        {
            TogglePtzInputMode();
        }

        public void ExecuteActivateDigitalPtzCommand()
        {
            TogglePtzInputMode(true);
        }

        /// <summary>
        /// Routes a PTZ request to the selected cell. PTZ-capable cells choose between optical and
        /// digital PTZ; plugin and map cells handle the request themselves, but only when digital
        /// PTZ is not forced.
        /// </summary>
        public void TogglePtzInputMode(bool forceDigital = false)
        {
            CellViewModelBase viewModel = GetSelectedCellViewModel();
            if (viewModel == null)
            {
                return;
            }

            // While the cell's call-up dialog is open, PTZ activation is ignored.
            if (viewModel.IsCellCallUpDialogVisible)
            {
                return;
            }

            if (viewModel is ICanPtz)
            {
                // Any cell that implements ICanPtz is assumed to be a video cell view model here.
                var cellViewModel = (VideoCellViewModelBase)viewModel;
                ISerDataSource dataSource = cellViewModel.DataSource;
                if (dataSource == null)
                {
                    return;
                }

                // Digital PTZ is used when the caller forces it or when the source has no physical
                // PTZ, so a fixed camera can still be zoomed digitally.
                if (forceDigital || !dataSource.IsPTZ)
                {
                    cellViewModel.ExecuteActivateDigitalPtzCommand();
                    return;
                }

                cellViewModel.ActivatePtzCommand.Execute(null);
            }
            else if (!forceDigital)
            {
                if (viewModel.CellInfo.ContentType == CellContentType.Plugin)
                {
                    ((PluginCellViewModel)viewModel).ExecuteActivatePtzCommand();
                }
                else if (viewModel.CellInfo.ContentType == CellContentType.Map)
                {
                    ((MapCellViewModel)viewModel).ExecuteActivatePtzCommand();
                }
            }
        }


        /// <summary>
        /// Closes the selected cell's call-up dialog, updates its refresh rate, and moves keyboard
        /// focus to the supplied element when one is given.
        /// </summary>
        private void ExecuteHideCellCallUpDialogCommand(FrameworkElement elementToGetFocus)
        {
            CellViewModelBase cellViewModel = GetSelectedCellViewModel();
            if (cellViewModel == null)
            {
                return;
            }

            cellViewModel.HideCellCallUpDialog();

            // The cast yields null for non-video cells, and UpdateCellRefreshRate tolerates that.
            UpdateCellRefreshRate(cellViewModel as VideoCellViewModelBase);

            if (elementToGetFocus != null)
            {
                elementToGetFocus.Focus();
            }
        }

        private void UpdateCellRefreshRate(VideoCellViewModelBase videoViewModel)
        {
            videoViewModel?.UpdateRefreshRate();
        }

        private void ExecuteToggleNavigationInputMode(FrameworkElement elementToGetFocus)
        {
            ExecuteToggleNavigationInputMode();
        }

        //handle cell input modes
        public void ExecuteToggleNavigationInputMode()
        {
            CellViewModelBase cellViewModel = GetSelectedCellViewModel();
            if (cellViewModel == null)
            {
                return;
            }

            if (cellViewModel is EmptyCellViewModel)
            {
                return;
            }

            // A false return means the playback action was refused, and in that case nothing
            // changes, including the source tooltip.
            if (!OnPerformingUserPlaybackAction(cellViewModel.CellDescriptor, UserPlaybackAction.EscapeButtonPressed))
            {
                return;
            }

            //see if cell has call up dialog visible and if so, hide it an return input mode to previous input state, else navigation input mode
            if (cellViewModel.IsCellCallUpDialogVisible)
            {
                cellViewModel.HideCellCallUpDialog();
                UpdateCellRefreshRate(cellViewModel as VideoCellViewModelBase);
            }
            else if (cellViewModel.IsPtzStatus) //if there is a ptz indicator showing
            {
                // Plugin and map cells handle leaving PTZ through their own EscKeyPressed. Other
                // cells drop keyboard or joystick input themselves and stop the current PTZ
                // controller.
                if (cellViewModel.WantsJoystickOrKeyboardInput)
                {
                    if (cellViewModel is PluginCellViewModel)
                    {
                        (cellViewModel as PluginCellViewModel).EscKeyPressed();
                    }
                    else if (cellViewModel is MapCellViewModel)
                    {
                        (cellViewModel as MapCellViewModel).EscKeyPressed();
                    }
                    else
                    {
                        cellViewModel.WantsJoystickOrKeyboardInput = false;
                        cellViewModel.LastInputMode = CellInputMode.NavigationInputMode;

                        var controller = Capabilities?.Ptz?.GetCurrentPtzController() as PtzControllerBase;
                        // The stop is started without waiting, so Escape returns at once while the
                        // camera stops in the background.
                        controller?.Stop().RunAsync();
                    }
                }
                else //else (if we are not currently ptz input mode) show ptz input mode
                {
                    // When the PTZ indicator is showing but input is not captured, Escape enters
                    // PTZ input mode instead of leaving it.
                    if (cellViewModel is PluginCellViewModel)
                    {
                        ((PluginCellViewModel)cellViewModel).ExecuteActivatePtzCommand();
                    }
                    else if (cellViewModel is VideoCellViewModelBase)
                    {
                        cellViewModel.WantsJoystickOrKeyboardInput = true;
                        cellViewModel.LastInputMode = CellInputMode.PtzInputMode;
                    }
                    else if (cellViewModel is MapCellViewModel)
                    {
                        ((MapCellViewModel)cellViewModel).ExecuteActivatePtzCommand();
                    }
                }

            }
            else if (cellViewModel.IsMaximizedCellActivated)
            {
                ToggleMaximizeSelectedCell();
            }
            else
            {
                var playbackCell = cellViewModel as ICanDoPlayback;
                // The playback toggle applies only when the active manager reports a VCR mode
                // other than INVALID.
                if (playbackCell != null && playbackCell.GetCurrentPlaybackManager().CurrentVcrMode != VcrMode.INVALID)
                {
                    if (cellViewModel.WantsJoystickOrKeyboardInput)
                    {
                        cellViewModel.WantsJoystickOrKeyboardInput = false;
                        cellViewModel.LastInputMode = CellInputMode.NavigationInputMode;

                        // Leaving playback input also resets the last input mode of every video
                        // cell in the same sync group, so the grouped cells stay in agreement.
                        if (playbackCell.SyncPlaybackManager.IsMemberOfSyncPlaybackGroup(playbackCell))
                        {
                            foreach (ICanDoPlayback cell in playbackCell.SyncPlaybackManager.SyncPlaybackGroup)
                            {
                                if (cell is VideoCellViewModelBase videoCell)
                                {
                                    videoCell.LastInputMode = CellInputMode.NavigationInputMode;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Entering playback input records PlaybackInputMode as the last mode,
                        // which the playback commands below rely on through
                        // WantsJoystickOrKeyboardInput.
                        cellViewModel.WantsJoystickOrKeyboardInput = true;
                        cellViewModel.LastInputMode = CellInputMode.PlaybackInputMode;
                    }
                }
            }

            // Runs on every path that gets past the early returns, whichever case matched.
            ExecuteCloseSourceTooltip();
        }

        private void ToggleMaximizeSelectedCell()
        {
            CellViewModelBase cellViewModel = GetSelectedCellViewModel();
            if (OnPerformingUserPlaybackAction(cellViewModel.CellDescriptor,
                    UserPlaybackAction.TogglingMaximizeCell))
            {
                // The maximize command is only executed when the toggle action is allowed.
                cellViewModel?.MaximizeCellCommand.Execute(null);
            }
        }

        public void ExecuteDisconnectCommand()
        {
            // The "as" cast limits disconnect to VideoCellViewModel and its subclasses. Other cell
            // types return silently.
            var cellVewModel = GetSelectedCellViewModel() as VideoCellViewModel;
            if (cellVewModel == null)
            {
                return;
            }

            if (OnPerformingUserPlaybackAction(cellVewModel.CellDescriptor, UserPlaybackAction.DisconnectingCell))
            {
                // The disconnect is started without waiting, so the command handler returns
                // immediately.
                cellVewModel.ExecuteDisconnectCommand().RunAsync();
            }
        }

        /// <summary>
        /// Disconnects every video cell one after another, in the order the view models appear in
        /// CellViewModels.
        /// </summary>
        public async Task DisconnectAll()
        {
            // get VideoCells
            var videoSources = CellViewModels.OfType<VideoCellViewModel>().ToList();

            if (!videoSources.Any())
            {
                // With no video view models to disconnect, the video entries in the tab definition
                // are reset to empty directly.
                TabDefinition.Tab.Cells.Where(c => c.ContentType == CellContentType.Video).ForEach(
                    c =>
                    {
                        c.ResetToEmptyCellInfo();
                    });

                return;
            }

            // _isTabChanging stays true for all but the last disconnect. It is cleared just before
            // the final cell is disconnected, so only that last disconnect runs with the flag
            // false.
            _isTabChanging = true;
            // loop through video cells in order in which they appear on UI
            // and disconnect each video cell
            for (var i = 0; i < videoSources.Count; i++)
            {
                if (i == videoSources.Count - 1)
                {
                    _isTabChanging = false;
                }

                VideoCellViewModel videoSource = videoSources[i];
                if (videoSource != null)
                {
                    // Each disconnect is awaited before the next one starts, so disconnects never
                    // overlap.
                    await videoSource.ExecuteDisconnectCommand();
                }
            }
        }

        private void ExecuteLockPtzCommand()
        {
            var viewModel = GetSelectedCellViewModel();
            // PTZ lock needs a cell that is in PTZ mode, supports playback and is currently
            // showing live video, not playback.
            if (viewModel == null || (!viewModel.IsInPtzMode) || !(viewModel is ICanDoPlayback) ||
                ((ICanDoPlayback)viewModel).IsPlaybackMode())
            {
                return;
            }

            var videoViewModel = viewModel as VideoCellViewModelBase;
            if (OnPerformingUserPlaybackAction(videoViewModel.CellDescriptor, UserPlaybackAction.LockingPtz))
            {
                videoViewModel.LockPtzCommand.Execute(null);
            }
        }

        private void ExecuteToggleZoomToBoxCommand()
        {
            var videoViewModel = GetSelectedCellViewModel() as VideoCellViewModelBase;
            // Zoom-to-box is flipped only while the cell is in PTZ mode and the zoom command
            // reports that it can run.
            if (videoViewModel != null && videoViewModel.IsInPtzMode && videoViewModel.ZoomToBoxCommand.CanExecute(null))
            {
                videoViewModel.IsZoomToBoxActive = !videoViewModel.IsZoomToBoxActive;
            }
        }


        private void ExecuteToggleSyncPlaybackGroupCommand()
        {
            var videoViewModel = GetSelectedCellViewModel();
            // The exact type check excludes subclasses of VideoCellViewModel.
            if (videoViewModel == null || videoViewModel.GetType() != typeof(VideoCellViewModel))
            {
                return;
            }

            if (OnPerformingUserPlaybackAction(videoViewModel.CellDescriptor, UserPlaybackAction.TogglingSyncPlayback))
            {
                ((VideoCellViewModel)videoViewModel).ToggleSyncPlaybackGroup();
                ProcessSendCollabTabNotification();
            }
        }

        /// <summary>
        /// Turns sync playback off for the whole tab when it is on. Otherwise it announces that
        /// sync is starting and toggles the first nine video cells, ordered by cell index, into the
        /// sync group.
        /// </summary>
        public virtual void ExecuteToggleSyncAllPlaybackGroupCommand()
        {
            if (CurrentSyncPlaybackManager.IsSyncModeEnabled)
            {
                StopSyncPlaybackAll().RunAsync();
            }
            else
            {
                Messenger.Send(new SyncPlaybackChangeMessage(true));
                foreach (VideoCellViewModelBase cellViewModel in CellViewModels.OfType<VideoCellViewModelBase>().OrderBy(c => c.CellDefinition.Index).Take(9))
                {
                    cellViewModel.ToggleSyncPlaybackGroup();
                }

                ProcessSendCollabTabNotification();
            }
        }

        /// <summary>
        /// Ends sync playback for the tab and returns every synced cell to its own playback state.
        /// It does nothing when sync mode is already off.
        /// </summary>
        internal async Task StopSyncPlaybackAll()
        {
            if (!CurrentSyncPlaybackManager.IsSyncModeEnabled)
            {
                return;
            }

            Messenger.Send(new SyncPlaybackChangeMessage(false));

            // The sync manager is found through the first video cell whose playback helper reports
            // sync triggered.
            ISyncPlaybackManager syncPlaybackManager =
                CellViewModels.OfType<VideoCellViewModelBase>()
                    .FirstOrDefault(c => c.CellPlaybackHelper.HasSyncPlaybackTriggered())
                    ?.GetCurrentPlaybackManager() as ISyncPlaybackManager;
            var tasks = new List<Task>();
            if (syncPlaybackManager != null)
            {
                // The group is copied before StopSyncPlayback, so the loop below works from the
                // membership as it was before stopping.
                var syncCells = syncPlaybackManager.SyncPlaybackGroup.ToList();
                syncPlaybackManager.StopSyncPlayback();

                foreach (ICanDoPlayback playbackCell in syncCells)
                {
                    if (playbackCell is VideoCellViewModelBase cellViewModelBase)
                    {
                        // Each cell's single-playback restore is collected here and awaited
                        // together at the end. Control is handed back to each cell's own playback
                        // manager straight away.
                        tasks.Add(cellViewModelBase.RestoreSinglePlaybackState());
                        if (cellViewModelBase.PlaybackManager != null)
                        {
                            cellViewModelBase.PlaybackManager.IsInControl = true;
                        }
                    }
                }

                Messenger.Send(new SyncPlaybackChangeMessage(false));
            }
            else
            {
                // No sync playback manager found, so toggle each synced cell individually.
                foreach (VideoCellViewModelBase cell in CellViewModels.OfType<VideoCellViewModelBase>()
                    .Where(c => c.CellPlaybackHelper.HasSyncPlaybackTriggered()).ToList())
                {
                    cell.ToggleSyncPlaybackGroup();
                }
            }

            // The collaboration notification is sent before the restores finish, on both the
            // manager path and the fallback path.
            ProcessSendCollabTabNotification();

            if (tasks.Count > 0)
            {
                await Task.WhenAll(tasks);
            }
        }

        /// <summary>
        /// A null cell counts as having no playback permission.
        /// </summary>
        private bool GetPlaybackPermission(ICanDoPlayback playbackCell)
        {
            return playbackCell != null && playbackCell.PlaybackPermission;
        }

        private bool CanExecuteVcrCommand()
        {
            CellViewModelBase viewModel = GetSelectedCellViewModel();
            if (viewModel is ICanDoPlayback)
            {
                var playbackCell = viewModel as ICanDoPlayback;
                return GetPlaybackPermission(playbackCell);
            }

            return false;
        }

        /// <summary>
        /// Gives the same result as the parameterless overload; the integer argument has no effect
        /// on it.
        /// </summary>
        private bool CanExecuteVcrCommand(int arg)
        {
            return CanExecuteVcrCommand();
        }

        private async void ExecuteFastReverseCommand()
        {
            CellViewModelBase viewModel = GetSelectedCellViewModel();
            var playbackCell = viewModel as ICanDoPlayback;

            // if the player is not in play back the viewmodel.WantsJoystickOrKeyboardInput == false
            if (playbackCell == null || (viewModel.WantsJoystickOrKeyboardInput == false && playbackCell.IsPlaybackMode()))
            {
                return;
            }

            // Holding Shift is passed to the speed change. RunCommand receives the user action and
            // the cell along with the manager operation.
            await RunCommand(manager => manager.DecrementSpeed(KeysDown.IsShiftKeyHeldDown()),
                UserPlaybackAction.FastReverse, playbackCell, viewModel);
        }

        private async void ExecuteFastForwardCommand()
        {
            CellViewModelBase currentCell = GetSelectedCellViewModel();
            var playbackCell = currentCell as ICanDoPlayback;

            // don't do anything; for fast forward we want at least one cell be in play mode
            if (playbackCell == null || (currentCell.WantsJoystickOrKeyboardInput == false || playbackCell.IsPlaybackMode() == false))
            {
                return;
            }

            await RunCommand(manager => manager.IncrementSpeed(KeysDown.IsShiftKeyHeldDown()),
                UserPlaybackAction.FastForward, playbackCell, currentCell);
        }

        private async void ExecuteFrameReverseCommand()
        {
            CellViewModelBase viewModel = GetSelectedCellViewModel();
            var playbackCell = viewModel as ICanDoPlayback;

            // if the player is not in play back the viewmodel.WantsJoystickOrKeyboardInput == false
           if (playbackCell == null || (viewModel.WantsJoystickOrKeyboardInput == false && playbackCell.IsPlaybackMode()))
            {
                return;
            }

            IPlaybackManager playbackManager = playbackCell.GetCurrentPlaybackManager();
            // Stepping needs the manager to allow frame stepping and the user action to be
            // permitted. The collaboration notification is sent only after the step completes.
            if (playbackManager.AllowFrameStepping
                && OnPerformingUserPlaybackAction(viewModel.CellDescriptor, UserPlaybackAction.FrameReverse))
            {
                await playbackManager.UICommands.StepBackCommand.ExecuteAsync(true);
                ProcessSendCollabTabNotification();
            }
        }

        private async void ExecuteFrameForwardCommand()
        {
            CellViewModelBase viewModel = GetSelectedCellViewModel();
            var playbackCell = viewModel as ICanDoPlayback;

            // don't do anything; for frame forward we want the cell to be in play mode
            if (playbackCell == null || viewModel.WantsJoystickOrKeyboardInput == false || playbackCell.IsPlaybackMode() == false)
            {
                return;
            }

            IPlaybackManager playbackManager = playbackCell.GetCurrentPlaybackManager();
            if (playbackManager.AllowFrameStepping
                && OnPerformingUserPlaybackAction(viewModel.CellDescriptor, UserPlaybackAction.FrameForward))
            {
                await playbackManager.UICommands.StepForwardCommand.ExecuteAsync(true);
                ProcessSendCollabTabNotification();
            }
        }

        private async void ExecuteSkipBackCommand()
        {
            CellViewModelBase viewModel = GetSelectedCellViewModel();
            var playbackCell = viewModel as ICanDoPlayback;

            // if the player is not in play back the viewmodel.WantsJoystickOrKeyboardInput == false
            if (playbackCell == null || (viewModel.WantsJoystickOrKeyboardInput == false && playbackCell.IsPlaybackMode()))
            {
                return;
            }
            
            // Uses the same guard as fast reverse.
            await RunCommand(manager => manager.SkipBack(true),
                UserPlaybackAction.SkipBack, playbackCell, viewModel);
        }

        private async void ExecutePlayPauseCommand()
        {
            CellViewModelBase currentCell = GetSelectedCellViewModel();

            if (currentCell != null && currentCell is ICanDoPlayback)
            {
                // not allowing playback when jump to time popup is open
                var vid = currentCell as VideoCellViewModelBase;
                // Play and pause are ignored while the jump-to-time popup is open.
                if (vid != null && vid.CellVcrControlsViewModel.JumpToTimePopupIsOpen)
                {
                    return;
                }

                var playbackCell = currentCell as ICanDoPlayback;
                IPlaybackManager playbackManager = playbackCell.GetCurrentPlaybackManager();
                // The action is chosen once, from the mode at the moment of the key press.
                // VcrMode.NORMAL maps to Play and any other mode maps to Pause.
                var action = playbackManager.CurrentVcrMode == VcrMode.NORMAL
                    ? UserPlaybackAction.Play
                    : UserPlaybackAction.Pause;

                await RunCommand(async p =>
                {
                    // We only want to pause/play the selected cell.
                    if (playbackCell.IsPlaybackMode() && currentCell.WantsJoystickOrKeyboardInput == false)
                    {
                        currentCell.WantsJoystickOrKeyboardInput = true;
                        return;
                    }

                    currentCell.WantsJoystickOrKeyboardInput = true;
                    if (action == UserPlaybackAction.Play)
                    {
                        await playbackManager.Play();
                    }
                    else
                    {
                        await playbackManager.Pause();
                    }
                }, action, playbackCell, currentCell);
            }
        }

        private void ExecuteToggleCellStatsOverlay()
        {
            var viewModel = GetCurrentVideoCellViewModel();
            viewModel?.ToggleStatsViewVisibility();
        }

        /// <summary>
        /// Sets all video cells to one shared overlay state instead of flipping each cell on its
        /// own. For example, if one of three cells shows stats, all three are hidden; if none does,
        /// all three are shown. A null cell collection gives false and changes nothing.
        /// </summary>
        private void ExecuteToggleStatsOverlay()
        {
            // Set new value based on all cells having current show status opposite the first one,
            // meaning all cells will either be shown or hidden at the end of this operation.
            // Added to fix LOQ-722
            bool show = !CellViewModels?.OfType<VideoCellViewModelBase>()
                                        .Any(p => p.VideoStatsViewModel.IsVisible) ?? false;
            CellViewModels?.OfType<VideoCellViewModelBase>()
                           .ForEach(cell => cell.ShowVideoStatsOverlay = show);
        }

        private void ExecuteToggleCellMotionOverlay()
        {
            VideoCellViewModelBase viewModel = GetCurrentVideoCellViewModel();
            if (viewModel is not null)
            {
                // Flips the simple motion overlay on the current video cell only, and does nothing
                // when there is no current video cell.
                viewModel.ShowSimpleMotionOverlay = !viewModel.ShowSimpleMotionOverlay;
            }
        }
    }
}
