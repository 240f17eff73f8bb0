using Dranetia.Phoenix.Common.Components.CustomTabControl;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Cell.Audio.Messages;
using Dranetia.Phoenix.UI.Cell.Maps;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Tab.Investigation;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Tab.Navigation;
using Dranetia.Phoenix.UI.Tab.SyncPlayback;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using Dranetia.Phoenix.UI.Tucson.Core.Configuration;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.DragDrop;
using Dranetia.Phoenix.UI.Util.Shutdown;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using Dranetia.Phoenix.Common.Threading;

namespace Dranetia.Phoenix.UI.Tab
{
    /// <summary>
    /// View model for all <see cref="TabView" />s.
    /// </summary>
    public partial class TabViewModel : TabViewModelBase, IDropTarget, ICellParentTabViewModel, ICustomTabControlViewModel, ITabViewModel
    {
        /// <summary>
        /// Replaces the cell view model at a tab position with newCell and keeps
        /// TabDefinition.Tab.Cells in step. The old cell's CellDefinition goes to the new cell, so
        /// layout geometry stays with the position and not with the content. When doReload is true,
        /// loading and old-cell cleanup run later on the dispatcher at Input priority. Otherwise
        /// the queued swap request runs right away.
        /// </summary>
        internal void SwapCellContents(int index, CellViewModelBase newCell, bool cleanupOldCell = false, bool doReload = true, bool unloadOldCell = true, bool backupSyncPlaybackState = true, bool sendCollabTabNotification = true)
        {
            CellViewModelBase oldCell;
            lock (_cellViewModelLock)
            {
                // A negative index is not rejected here. Only an index past the end is logged and
                // ignored.
                if (index >= _cellViewModels.Count)
                {
                    Log.Error(string.Format("Incorrect cell view model index '{0}'. ", index)
                        + string.Format("Only {0} in the collection.", _cellViewModels.Count));
                    return;
                }

                // These checks go inside the lock to prevent race conditions
                //  where the cell(s) are unloaded during this method
                //  associated with bug PIXIE-20569
                if (newCell == null || newCell.IsCleanedUp)
                {
                    Log.Error("Cannot swap a cell where IsCleanedUp is true.");
                    return;
                }

                // The old cell is read under the same lock as the checks, so it matches the
                // collection at the moment of validation. Everything after this runs outside the
                // lock.
                oldCell = _cellViewModels[index];
                if (oldCell == null)
                {
                    Log.Error(string.Format("Null cell at index {0}", index));
                    return;
                }
            }

            // determine if old and new cells were maximized
            bool isOldCellMaximized = oldCell.IsMaximizedCellActivated;
            bool isNewCellMaximized = newCell.IsMaximizedCellActivated;

            // Both cells get the refresh flag if either one is maximized, so the maximized view is
            // redrawn whichever side held it.
            if (isOldCellMaximized || isNewCellMaximized)
            {
                // set the refresh flags
                newCell.IsMaximizedCellRefreshActivated = true;
                oldCell.IsMaximizedCellRefreshActivated = true;
            }

            // transfer cell isSelected property
            if (oldCell.IsSelected)
            {
                // Selection moves to the new cell only when the old cell held it. An unselected
                // old cell leaves newCell.IsSelected as it was.
                oldCell.IsSelected = false;
                newCell.IsSelected = true;
            }

            // transfer PTZ state
            if (oldCell.CellInfo.PreviousPtzStatus != PtzStatus.None && cleanupOldCell)
            {
                // if the PTZ direction state is not none - don't
                // clear the settings. This is causing issues in the PTZ
                // manner for sticky controls for PIXIE-18552
                oldCell.CellInfo.PreviousPtzStatus = PtzStatus.None;
                // PTZ memory is cleared only when the old cell is being cleaned up and had a PTZ
                // status. A PtzStatus.None cell keeps its linked-mode and state values.
                oldCell.CellInfo.PreviousPtzState = null;
                oldCell.CellInfo.IsInLinkedPtzMode = false;
            }

            // PIXIE-20295
            if (newCell is VideoCellViewModelBase newVideoViewModel)
            {
                // Outside investigation tabs, video is forced to edge storage. In an investigation
                // tab, only a Backup selection on a source that supports edge storage is switched
                // to Edge. Every other choice is kept.
                if (newVideoViewModel.SelectedDataStorageSource != StorageSource.Edge && !(this is InvestigationTabViewModel))
                {
                    newVideoViewModel.SelectedDataStorageSource = StorageSource.Edge;
                }
                else if (this is InvestigationTabViewModel && newVideoViewModel.DataSource != null
                    && newVideoViewModel.DataSource.SupportsEdgeStorage && newVideoViewModel.SelectedDataStorageSource == StorageSource.Backup)
                {
                    newVideoViewModel.SelectedDataStorageSource = StorageSource.Edge;
                }
            }

            // transfer synced playback state...
            SwapCellRequest cellSwapRequest = new SwapCellRequest(newCell, oldCell, this);
            // The swap request is registered before the old cell leaves the collection, so sync
            // playback state can be carried over. It is consumed either by the deferred load or by
            // RunSwapRequest below.
            _cellSwapManager.RegisterSwapRequest(cellSwapRequest);

            // swap the CellDefinitions
            ISerCellDefinition newCD = oldCell.CellDefinition;

            // replace the view model in the view
            RemoveCellViewModelAt(index, backupSyncPlaybackState);
            // Remove happens before insert so the new cell lands at the same position without
            // shifting its neighbours.
            AddCellViewModel(newCell, index);
            // The old cell's CellDefinition was captured before removal and is reassigned after
            // insertion.
            newCell.CellDefinition = newCD;

            // replace the CellDefinition in the TabViewModel's TabDefinition model
            // and ensure the layout contains at least as many cells are cell view models
            while (TabDefinition.Tab.Cells.Count <= index)
            {
                // The tab definition is padded with fresh cells up to the index. For example, with
                // 2 definition cells and index 4, three cells are added (indexes 2, 3 and 4)
                // before the assignment.
                TabDefinition.Tab.Cells.Add(WorkspaceManager.CreateCell());
            }

            try
            {
                // A failure here is only logged at debug level, so the view model swap stands even
                // if the definition update fails.
                TabDefinition.Tab.Cells[index] = newCell.CellInfo;
            }
            catch (Exception cellUpdateException)
            {
                Log.DebugException(cellUpdateException);
            }

            // reload the cell if the flag is set
            if (doReload)
            {
                // All arguments are captured now. The load runs after the current call returns, so
                // callers must not expect newCell to be loaded when SwapCellContents returns.
                Dispatcher.InvokeAsync(async () =>
                {
#pragma warning disable CS0618 // Type or member is obsolete
                    await HandleCellLoadingDataSource(index, newCell, oldCell, cleanupOldCell, unloadOldCell, backupSyncPlaybackState, false);
#pragma warning restore CS0618 // Type or member is obsolete
                }, DispatcherPriority.Input);
            }
            else
            {
                // Without a reload, the registered swap request runs at once against the new cell.
                _cellSwapManager.RunSwapRequest(newCell);

                // The collaboration notification is only sent on this path. On the reload path,
                // any notification is left to the deferred handler.
                if (sendCollabTabNotification)
                {
                    ProcessSendCollabTabNotification();
                }
            }
        }

        private void ReceiveTabSavedMessage(TabSavedMessage msg)
        {
            // A save of this tab goes to OnSaved. A save of another tab with the same TabID
            // replaces this tab's SavedDefinition with a clone, so the two copies do not share one
            // instance.
            if (msg.Tab == this)
            {
                OnSaved();
                return;
            }

            if (SavedDefinition != null && msg != null && msg.Tab != null && msg.Tab.SavedDefinition != null && SavedDefinition.TabID == msg.Tab.SavedDefinition.TabID)
            {
                SavedDefinition = msg.Tab.SavedDefinition.Clone() as TabDefinitionModel;
            }
        }

        /// <summary>
        /// Cancels any pending save operation.
        /// </summary>
        public void CancelTabSave()
        {
            SaveStatus = InvestigationSaveStatus.None;
        }

        /// <summary>
        /// Handles the cell selected message.
        /// </summary>
        /// <param name="cellSelectedMessage">The cell selected message.</param>
        private void ReceiveCellSelectedMessage(CellSelectedMessage cellSelectedMessage)
        {
            // While IgnoreCellSelectedMessages is set, selection messages are dropped and not
            // queued.
            if (IgnoreCellSelectedMessages)
            {
                return;
            }

            try
            {
                // Focus is set only when UpdateCellSelection returns true, meaning the message
                // targeted this tab, and the sender asked for focus.
                if (UpdateCellSelection(cellSelectedMessage) && cellSelectedMessage.FocusCell)
                {
                    FocusSelectedCell();
                }
            }
            catch (Exception ex)
            {
                Log.Error("Exception while selecting cell.", ex);
            }
        }

        /// <summary>
        /// Handles the monitor cell selection changed message.
        /// </summary>
        /// <param name="monitorCellSelectionMessage">The monitor cell selection message.</param>
        private void ReceiveMonitorCellSelectionMessage(MonitorCellSelectionChangedMessage monitorCellSelectionMessage)
        {
            // Tabs not shown on a numbered monitor ignore remote selection changes.
            var monitorConfig = _monitorManager.LocalMonitorService.GetMonitorConfigForTabViewModel(this);
            if (monitorConfig == null || !monitorConfig.MonitorNumber.HasValue)
            {
                return;
            }

            string monitorId = monitorCellSelectionMessage.GetMonitorIdFromNumber(monitorConfig.MonitorNumber.Value);
            for (int cellIndex = 0; cellIndex < _cellViewModels.Count; cellIndex++)
            {
                // Each cell starts with an empty selection list. When no monitor ID is found,
                // every cell's remote selections are cleared instead of left stale.
                IReadOnlyCollection<MonitorCellSelectionModel> selections = new List<MonitorCellSelectionModel>();
                if (monitorId != null)
                {
                    monitorCellSelectionMessage.GetMonitorCellSelections(monitorId, cellIndex, out bool _, out selections);
                }
                // This looks up cells by CellDefinition.Index and not by collection position, and
                // skips indexes with no match.
                GetCellByIndex(cellIndex)?.SetRemoteControlSelections(selections);
            }
        }

        /// <summary>
        /// gets view model for a cell by its <see cref="TabDefinition"/> index.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public CellViewModelBase GetCellByIndex(int index)
        {
            lock (_cellViewModelLock)
            {
                // The match uses the definition index, not the position in the collection. Both
                // the lookup and the enumeration happen under the cell lock.
                return _cellViewModels.FirstOrDefault(cvm => (long)cvm.CellDefinition.Index == index);
            }
        }

        /// <summary>
        /// Helper method to set keyboard focus to the currently-selected pane/cell (if
        /// there is one).
        /// </summary>
        private void FocusSelectedCell()
        {
            var selectedCell = _navigationManager.SelectedCell;
            // Focus is only moved when the navigation manager's selected cell belongs to this tab.
            if (selectedCell?.TabViewModel == this)
            {
                var cell = selectedCell.CellViewModel?.ParentDetail as CellViewBase;
                cell?.SetKeyboardFocus();
            }
        }

        /// <summary>
        /// Applies a selection message to this tab. It deselects the previous cell, and when the
        /// message targets this tab it selects the new cell and stores it as the active cell.
        /// Returns false when the message belongs to another tab, true otherwise, even if no cell
        /// matches the index.
        /// </summary>
        private bool UpdateCellSelection(CellSelectedMessage cellSelectedMessage)
        {
            TabViewModelBase cellTabViewModel;

            cellTabViewModel = cellSelectedMessage.SelectedCell.TabViewModel;

            bool isFromTabViewModel = cellSelectedMessage.SelectedCell.TabViewModel == this;
            // The message's cell Id is used as a position in CellViewModels, both in the IndexOf
            // comparison below and in FindByIndex.
            var cellIndex = (uint)cellSelectedMessage.SelectedCell.Id;
            var oldCellViewModel = GetSelectedCellViewModel();

            // If the selected cell was changed and this cell is no longer selected and the old cell
            // was selected, we need to cancel the tab cell next/previous helper
            bool canceledTabCellNextPrevious = true;
            // Next/previous cycling is cancelled for any selection from another tab, and for a
            // selection in this tab that moves to a different position. Reselecting the same cell
            // keeps it running.
            if (isFromTabViewModel && oldCellViewModel != null)
            {
                canceledTabCellNextPrevious = CollectionExtensions.IndexOf(CellViewModels, oldCellViewModel) != cellIndex;
            }
            if (canceledTabCellNextPrevious)
            {
                _tabCellNextPreviousHelper.Cancel();
            }

            bool oldCellEventInput = false;
            if (oldCellViewModel != null)
            {
                // The old cell's input mode is captured before it is changed below, so it can be
                // restored if the same cell is selected again.
                oldCellEventInput = oldCellViewModel.WantsJoystickOrKeyboardInput;
                if (oldCellViewModel is VideoCellViewModelBase oldVideoCell)
                {
                    oldVideoCell.JumpToJoystickHandler.StopMovement();
                }

                // Going from a video cell to the maps...
                // we need to make sure that jumping can be
                // used in the video cell still. In order to
                // do that we need to take focus of the pane...
                // We cannot set WantsJoystickOrKeyboardInput
                // to false with the setter as we have to
                // disable navigation of the pane.
                if (oldCellViewModel is VideoCellViewModelBase oldVCell)
                {
                    if (oldVCell.WantsJoystickOrKeyboardInput)
                    {
                        if (oldVCell.IsInPtzMode || oldVCell.IsPlaybackMode())
                        {
                            // The input flag is dropped, and navigation mode is recorded as the
                            // last mode, only for a video cell in PTZ or playback mode.
                            oldCellViewModel.WantsJoystickOrKeyboardInput = false;
                            oldCellViewModel.LastInputMode = CellInputMode.NavigationInputMode;
                        }
                    }
                }
                // Any jump-to-time popup is closed whenever a previously selected cell exists,
                // whichever cell is being selected.
                Messenger.Send(new CloseJumpToTimePopupMessage());

                // deselect the previous cell
                Log.Debug("Tab:" + DisplayName + "  IsSelected:FALSE");
                oldCellViewModel.IsSelected = false;
            }

            // if the cell message for this tab, unselect all cells and exit
            if (!isFromTabViewModel)
            {
                // if the new cell isn't in this tab, then we should hide the call up dialog
                if (oldCellViewModel != null)
                {
                    // When selection leaves this tab, the old cell loses its call-up dialog and
                    // its refresh rate is updated as a deselected cell.
                    oldCellViewModel.HideCellCallUpDialog();

                    // The argument is null when the old cell is not a video cell.
                    UpdateCellRefreshRate(oldCellViewModel as VideoCellViewModelBase);
                }
                return false;
            }

            // If no cell matches the index, nothing is selected. All cells of this tab stay
            // deselected and the method still returns true.
            var cellViewModel = FindByIndex(cellIndex);
            if (cellViewModel != null)
            {
                // save this cell as the active cell in the tab
                TabDefinition.Tab.ActiveCellIndex = cellIndex;

                // select the new cell
                Log.Debug("Tab:" + cellTabViewModel.DisplayName + "  IsSelected:TRUE  Cell:" + cellIndex.ToString());
                cellViewModel.IsSelected = true;

                // hide call up dialog if new cell is not same as old cell
                if (oldCellViewModel != null && oldCellViewModel != cellViewModel)
                {
                    oldCellViewModel.HideCellCallUpDialog();

                    UpdateCellRefreshRate(oldCellViewModel as VideoCellViewModelBase);
                }

                // Reached only when the same cell is reselected. It restores the input mode
                // captured before the deselection above.
                if (oldCellViewModel == cellViewModel && oldCellViewModel == cellViewModel)
                {
                    // the central pane is determining whether this is a nav cell. If it is, it's going to request
                    // that the tab view model give the new cell after we restore control focus
                    // (we should only apply the effects of control focus once to the new cell). If it's a nav cell,
                    // the old cell = the new cell, and wantsjoystickorkeyboardinput will be false. By setting it above, we end up in a state
                    // where the target cell gets control focus but the lens is not properly zoomed or focused.
                    // For non-nav cells, restoring control focus doesn't touch the lens - only the extra direction button during PTZ
                    // will.
                    cellViewModel.WantsJoystickOrKeyboardInput = oldCellEventInput;
                }

                // Handle the Auto-Start Audio setting
                if (WorkspaceManager?.UserPreferences?.AutoStartAudio ?? true)
                {
                    // A missing workspace or missing preferences count as auto-start enabled. In
                    // last-active-cell mode, every cell except the newly selected one is muted.
                    if (WorkspaceManager?.UserPreferences?.AutoPlayAudioOption == AutoPlayAudioOptions.LastActiveCell)
                    {
                        Messenger.Send(new MuteAllMessage(cellViewModel.CellInfo.Id));
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Handles the request selected cell message.
        /// </summary>
        /// <param name="requestCellSelectedMessage">The request cell selected message.</param>
        private void ReceiveRequestCellSelectedMessage(RequestCellSelectedMessage requestCellSelectedMessage)
        {
            if (CellViewModels == null)
            {
                return;
            }
            // The request is turned into a position in CellViewModels, and selection goes through
            // the navigation manager so the usual selection message flow runs.
            var cell = CellViewModels.FirstOrDefault(x => x.CellInfo.Id == requestCellSelectedMessage.CellId);
            if (cell != null)
            {
                var selIndex = CollectionExtensions.IndexOf(CellViewModels, cell);
                if (selIndex >= 0)
                {
                    _navigationManager.SelectCell((uint)selIndex, this);
                }
            }
        }

        /// <summary>
        /// Handles the cell close message.
        /// </summary>
        /// <param name="cellCloseMessage">The cell close message.</param>
        protected async Task ReceiveCellCloseMessage(CellCloseMessage cellCloseMessage)
        {
            var cell = cellCloseMessage.Cell;
            // Close requests for cells that are not in this tab are ignored, so one message can be
            // broadcast to every tab.
            if (cell == null || !CellViewModels.Contains(cell))
            {
                return;
            }

            if (cell.IsMaximizedCellActivated)
            {
                // Maximize is exited before closing so the layout is not left showing a cell that
                // is gone.
                cell.ExitMaximizedCellCommand.Execute(null);
            }

            try
            {
                await CloseCell(cell);
            }
            catch (Exception ex)
            {
                // Close failures are only logged at info level, and the message handler never
                // throws.
                Log.InfoException(ex);
            }
        }

        /// <summary>
        /// Load the next data source for the selected cell.
        /// </summary>
        public void LoadNextDataSource()
        {
            // Dispatched so the helper runs on the dispatcher thread.
            Dispatcher.Dispatch(() => _tabCellNextPreviousHelper.LoadNextDataSource());
        }

        /// <summary>
        /// Load the previous data source for the selected cell.
        /// </summary>
        public void LoadPreviousDataSource()
        {
            Dispatcher.Dispatch(() => _tabCellNextPreviousHelper.LoadPreviousDataSource());
        }

        /// <summary>
        /// Each Navigate method does nothing when no cell is selected or the selected cell refuses
        /// navigation, for example while it uses the input itself.
        /// </summary>
        public void NavigateLeft()
        {
            var cellViewModel = GetSelectedCellViewModel();
            if (cellViewModel == null)
            {
                return;
            }
            if (cellViewModel.AllowNavigation())
            {
                _navigationManager.NavigateLeft();
            }
        }

        public void NavigateRight()
        {
            var cellViewModel = GetSelectedCellViewModel();
            if (cellViewModel == null)
            {
                return;
            }
            if (cellViewModel.AllowNavigation())
            {
                _navigationManager.NavigateRight();
            }
        }

        public void NavigateUp()
        {
            var cellViewModel = GetSelectedCellViewModel();
            if (cellViewModel == null)
            {
                return;
            }
            if (cellViewModel.AllowNavigation())
            {
                _navigationManager.NavigateUp();
            }
        }

        public void NavigateDown()
        {
            var cellViewModel = GetSelectedCellViewModel();
            if (cellViewModel == null)
            {
                return;
            }
            if (cellViewModel.AllowNavigation())
            {
                _navigationManager.NavigateDown();
            }
        }

        public void NavigateStop()
        {
            var cellViewModel = GetSelectedCellViewModel();
            if (cellViewModel == null)
            {
                return;
            }
            if (cellViewModel.AllowNavigation())
            {
                _navigationManager.NavigateStop();
            }
        }

        /// <summary>
        /// closes the given cell.
        /// </summary>
        /// <param name="closingViewModel"></param>
        /// <param name="calledFromControlOrder"></param>
        public virtual async Task CloseCell(CellViewModelBase closingViewModel, bool calledFromControlOrder = false)
        {
            if (closingViewModel == null)
            {
                // Unlike the close-message handler, this throws for a null cell or a cell from
                // another tab.
                throw new ArgumentNullException(nameof(closingViewModel));
            }

            if (CollectionExtensions.IndexOf(CellViewModels, closingViewModel) == -1)
            {
                throw new InvalidOperationException("Cannot close cell that is not part of this tab [" + TabDefinition.Name + "].");
            }

            // The CellDefinition index is used as a layout index and must be in range of
            // CurrentLayout.Cells.
            var index = (int)closingViewModel.CellDefinition.Index;

            // The empty cell keeps the layout slot's definition but gets brand-new cell info, so
            // no data source carries over.
            var ctx = new ViewModelContext(new Dictionary<string, object>
            {
                {CellViewModelBase.CellDefinitionKey, CurrentLayout.Cells[index]},
                {CellViewModelBase.CellInfoKey, WorkspaceManager.CreateCell()},
            });

            // Selection is read before ReplaceCell, which unloads and cleans up the closing cell.
            var selectNewCell = closingViewModel.IsSelected;
            var emptyViewModel = ViewModelLocator.LocateViewModel<EmptyCellViewModel>(ctx);
            await ReplaceCell(closingViewModel, emptyViewModel);

            if (selectNewCell)
            {
                closingViewModel.IsSelected = false;
                emptyViewModel.IsSelected = true;
                // Re-requesting selection by the empty cell's Id makes the tab select the new
                // position through the normal message path.
                Messenger.Send(new RequestCellSelectedMessage(emptyViewModel.CellInfo.Id));
            }
            ProcessSendCollabTabNotification(calledFromControlOrder);
        }

        /// <summary>
        /// Loads the data source of the parameter into its cell.
        /// </summary>
        public virtual Task LoadVideo(Dranetia.Phoenix.UI.Prime.SourceList.LoadVideoParameter parameter)
        {
            return LoadVideo(parameter.Cell, parameter.DataSource?.ID, parameter.AutoMaximizeMode, parameter.AutoPtzMode,
                parameter.ToPlaybackState(), selectCell: parameter.SelectCell, dataStorageSource: parameter.DataStorageSource);
        }

        /// <summary>
        /// Replaces the cell with a video cell of the data source, on the same place of the layout.
        /// </summary>
        public async Task LoadVideo(CellViewModelBase cell, string dataSourceId, bool autoMaximizeMode = false, bool autoPtzMode = false,
            ISerPlaybackState singlePlaybackStateToRestore = null,
            bool sendCollabTabNotification = true,
            Dranetia.Phoenix.DataTypes.Video.VideoRotation rotation = Dranetia.Phoenix.DataTypes.Video.VideoRotation.Rotate0,
            bool selectCell = true,
            StorageSource dataStorageSource = StorageSource.Unknown,
            bool fullView = false)
        {
            if (cell == null || string.IsNullOrEmpty(dataSourceId) || CollectionExtensions.IndexOf(CellViewModels, cell) == -1)
            {
                return;
            }

            var cellInfo = WorkspaceManager.CreateCell();
            cellInfo.ContentType = CellContentType.Video;
            cellInfo.DataSourceID = dataSourceId;
            cellInfo.PreviousDataSourceID = cell.CellInfo?.DataSourceID;
            // Unknown and NotApplicable name no storage: the cell keeps its default one.
            if (dataStorageSource != StorageSource.Unknown && dataStorageSource != StorageSource.NotApplicable)
            {
                cellInfo.DataStorageSource = dataStorageSource;
            }
            cellInfo.VideoRotation = (int)rotation;
            cellInfo.SinglePlaybackState = singlePlaybackStateToRestore;

            var videoCell = ViewModelLocator.LocateViewModel<VideoCellViewModel>(new ViewModelContext(new Dictionary<string, object>
            {
                {CellViewModelBase.CellDefinitionKey, CurrentLayout.Cells[(int)cell.CellDefinition.Index]},
                {CellViewModelBase.CellInfoKey, cellInfo},
            }));
            videoCell.AutoPtzMode = autoPtzMode;

            var selectNewCell = selectCell || cell.IsSelected;
            await ReplaceCell(cell, videoCell);

            if (selectNewCell)
            {
                cell.IsSelected = false;
                videoCell.IsSelected = true;
                Messenger.Send(new RequestCellSelectedMessage(videoCell.CellInfo.Id));
            }
            if (fullView)
            {
                videoCell.IsFullViewEnabled = true;
            }
            if (autoMaximizeMode)
            {
                videoCell.MaximizeCell(false);
            }
            if (sendCollabTabNotification)
            {
                ProcessSendCollabTabNotification();
            }
        }

        /// <summary>
        /// Replaces the cell with a map cell showing the map of mapInfo.
        /// </summary>
        public async Task LoadMap(CellViewModelBase cellToReplace, Dranetia.Phoenix.Interfaces.Maps.IMapStartInfo mapInfo)
        {
            if (cellToReplace == null || mapInfo == null || CollectionExtensions.IndexOf(CellViewModels, cellToReplace) == -1)
            {
                return;
            }

            var cellInfo = WorkspaceManager.CreateCell();
            cellInfo.ContentType = CellContentType.Map;
            cellInfo.MapID = mapInfo.ID;

            var mapCell = ViewModelLocator.LocateViewModel<MapCellViewModel>(new ViewModelContext(new Dictionary<string, object>
            {
                {CellViewModelBase.CellDefinitionKey, CurrentLayout.Cells[(int)cellToReplace.CellDefinition.Index]},
                {CellViewModelBase.CellInfoKey, cellInfo},
            }));

            var selectNewCell = cellToReplace.IsSelected;
            await ReplaceCell(cellToReplace, mapCell);
            if (selectNewCell)
            {
                cellToReplace.IsSelected = false;
                mapCell.IsSelected = true;
            }
            ProcessSendCollabTabNotification();
        }

        /// <summary>
        /// Asynchronously replaces the current cell with the given replacement.
        /// <remarks>Subclasses should override this to do any per-cell cleanup. If desired, this method should be called
        /// at the end of the override.</remarks>
        /// </summary>
        /// <param name="closingViewModel">The current cell view-model. This view model is the responsibility of this tab.</param>
        /// <param name="replacementCell">The cell which will replace it.</param>
        /// <returns></returns>
        protected virtual async Task ReplaceCell(CellViewModelBase closingViewModel, CellViewModelBase replacementCell)
        {
            if (closingViewModel == null)
            {
                throw new ArgumentNullException(nameof(closingViewModel));
            }

            if (replacementCell == null)
            {
                throw new ArgumentNullException(nameof(replacementCell));
            }
            // A collection position, not a definition index. It is used both for the view model
            // collection and for TabDefinition.Tab.Cells.
            var collectionIndex = CollectionExtensions.IndexOf(CellViewModels, closingViewModel);
            if (collectionIndex == -1)
            {
                throw new InvalidOperationException("Cannot close cell that is not part of this tab.");
            }

            if (CollectionExtensions.IndexOf(CellViewModels, replacementCell) != -1)
            {
                throw new InvalidOperationException("Replacement cannot already be part of tab. Swap cells instead.");
            }

            bool reselectCell = false;
            var selectedCell = _navigationManager.SelectedCell;
            if (selectedCell?.TabViewModel == this)
            {
                // Reselection is decided before removal, by comparing the navigation manager's
                // selected cell Id with the collection position.
                reselectCell = selectedCell.Id == collectionIndex;
            }

            if (closingViewModel.IsMaximizedCellActivated)
            {
                closingViewModel.ExitMaximizedCellCommand.Execute(null);
            }

            // HACK - closing a video- (or audio-)-based cell, which the empty cell is,
            // will raise messages to clean-up the audio input device, if it was being
            // used, since there is no longer any audio available from the cell, so in
            // the interest of general correctness, this should be accurate. However the
            // swap request will arrive afterwards, when most of the swap-cell processing
            // knowledge has been unloaded...so, processes must be enacted to _not_ tear
            // the audio input device off of the workspace - which must remain intact
            replacementCell.CellInfo.PreviousDataSourceID = closingViewModel.CellInfo?.DataSourceID;

            // The closing cell is unloaded and cleaned up before it leaves the collection, so
            // subscribers still see it as part of this tab while it tears down.
            await closingViewModel.UnloadCellContentAsync(true);
            closingViewModel.Cleanup();

            RemoveCellViewModelAt(collectionIndex);
            AddCellViewModel(replacementCell, collectionIndex);

            // replace the CellDefinition in the TabViewModel's TabDefinition model
            if (collectionIndex < TabDefinition.Tab.Cells.Count)
            {
                // A definition shorter than the collection is only warned about, unlike
                // SwapCellContents, which pads it.
                TabDefinition.Tab.Cells[collectionIndex] = replacementCell.CellInfo;
            }
            else
            {
                Log.Warn("Tab Definition has less cells than current index");
            }

            // Loading is started without being awaited, so ReplaceCell can complete before the
            // replacement has loaded.
            replacementCell.LoadCellContentAsync().RunAsync();

            if (closingViewModel is ICanShutdown)
            {
                ((ICanShutdown)closingViewModel).RaiseReadyForShutdown();
            }

            // select new cell only if the closing cell was selected.
            if (reselectCell)
            {
                // Selecting by position picks up the replacement that now sits there.
                _navigationManager.SelectCell((uint)collectionIndex, this);
            }
        }

        /// <summary>
        /// Replaces the cell at the given index with the given cell.
        /// <remarks>This method assumes that any necessary per cell cleanup has been done.</remarks>
        /// </summary>
        /// <param name="replacementCell"></param>
        /// <param name="index"></param>
        public void ReplaceCellAtIndex(CellViewModelBase replacementCell, int index)
        {
            lock (_cellViewModelLock)
            {
                // Only the collection slot is replaced. Parent assignment, the tab definition and
                // cleanup are left to the caller.
                CellViewModelsInternal[index] = replacementCell;
            }
        }

        /// <summary>
        /// Adds a cell view model to the tab.
        /// <para>Adds to the end of the cell view model collection if no index is given.</para>
        /// </summary>
        /// <param name="cellViewModel"></param>
        /// <param name="index"></param>
        protected virtual void AddCellViewModel(CellViewModelBase cellViewModel, int index = -1)
        {
            lock (_cellViewModelLock)
            {
                // Adding to end of cell view model collections
                if (-1 == index)
                {
                    CellViewModelsInternal.Add(cellViewModel);
                }
                // An index is given. Insert at given index
                else
                {
                    CellViewModelsInternal.Insert(index, cellViewModel);
                }
            }

            // The parent is set outside the lock, after the cell is already visible in the
            // collection.
            cellViewModel.ParentTabViewModel = this;
        }

        /// <summary>
        /// Removes the cell (the collection item) at the given index in the cell view model collection.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="backupSyncPlaybackState"></param>
        protected virtual void RemoveCellViewModelAt(int index, bool backupSyncPlaybackState = true)
        {
            lock (_cellViewModelLock)
            {
                // The backupSyncPlaybackState argument is not used here. It is kept for overrides.
                CellViewModelsInternal.RemoveAt(index);
            }
        }

        /// <summary>
        /// Clears all cell view models.
        /// </summary>
        protected virtual void ClearCellViewModels()
        {
            lock (_cellViewModelLock)
            {
                CellViewModelsInternal.Clear();
            }
        }

        /// <summary>
        /// Gets the synchronized playback manager for this tab.
        /// </summary>
        public ISyncPlaybackManager CurrentSyncPlaybackManager { get; }

        /// <summary>
        /// The manager is looked up by this tab's ID, so each tab gets its own sync playback
        /// manager. The subscription is never removed here.
        /// </summary>
        protected virtual ISyncPlaybackManager CreateSyncPlaybackManagerInstance()
        {
            var tabViewModelId = TabViewModelId.ToString();

            ISyncPlaybackManager manager = PlaybackManagerFactory.Get(tabViewModelId, PlaybackManagerType.SYNC_PLAYBACK);
            manager.SyncPlaybackCommandExecuted += SyncPlaybackManager_SyncPlaybackCommandExecuted;

            return (manager);
        }

        private void SyncPlaybackManager_SyncPlaybackCommandExecuted(object sender, Common.Events.EventArgs<ISerPlaybackState> args)
        {
            // stores the most recent playback command executed  
            if (TabDefinition == null || !IsFinishedLoading || _isConstructing || _isUnloading)
            {
                return;
            }

            var state = args.Parameter;
            TabDefinition.CurrentSyncPlaybackState = state;
        }

        private void PreCurrentLayoutChanged()
        {
            // PIXIE-13818: we want to store the current playback state when a layout is loaded, so that
            // if we happen to toggle off sync playback without having done any playback commands, we can do a best,
            // effort recovery of the playback state. We dont want to do this by default because it can change behavior
            if (CurrentSyncPlaybackManager?.IsSyncModeEnabled ?? false)
            {
                // A backup is taken only when sync mode is on and at least one video cell has
                // already triggered sync playback.
                if (CellViewModels.OfType<VideoCellViewModelBase>().Count(t => t.CellPlaybackHelper.HasSyncPlaybackTriggered()) > 0)
                {
                    CurrentSyncPlaybackManager.BackupSyncPlaybackState(true);
                }
            }

            // HI-23: Reset "Maximize" state on layout changes. Layout changes are initiated at a tab level hence it makes sense to catch it here and unmaximize.
            // If the currently maximized cell is being closed, the isLayoutChange flag is turned off.
            if (CheckIsMaximizedCellActivated())
            {
                // Executing MaximizeCellCommand on the maximized cell toggles it back, so the new
                // layout opens unmaximized.
                GetMaximizedCellViewModel().MaximizeCellCommand.Execute(null);
            }
        }

        private void AdjustSyncPlaybackBarVisibility()
        {
            // The bar is shown only when sync mode is on and at least one video cell in this tab
            // is in the sync group. Cells match on both CellInfo and CellDefinition references.
            if (CurrentSyncPlaybackManager != null && CurrentSyncPlaybackManager.IsSyncModeEnabled)
            {
                bool isInSyncManager = false;
                foreach (CellViewModelBase currentCell in CellViewModels)
                {
                    var currentVideoCellViewModel = currentCell as VideoCellViewModelBase;
                    if (currentVideoCellViewModel != null)
                    {
                        foreach (ICanDoPlayback canDoPlayback in CurrentSyncPlaybackManager.SyncPlaybackGroup)
                        {
                            var videoCanDoPlayback = canDoPlayback as VideoCellViewModelBase;
                            if (videoCanDoPlayback != null)
                            {
                                if (videoCanDoPlayback.CellInfo == currentVideoCellViewModel.CellInfo &&
                                     videoCanDoPlayback.CellDefinition == currentVideoCellViewModel.CellDefinition)
                                {
                                    isInSyncManager = true;
                                    break;
                                }
                            }
                        }
                    }
                    if (isInSyncManager)
                    {
                        break;
                    }
                }

                if (!isInSyncManager)
                {
                    CurrentSyncPlaybackManager.IsSyncPlaybackBarHidden = true;
                    return;
                }
                CurrentSyncPlaybackManager.IsSyncPlaybackBarHidden = false;
            }
            else
            {
                // Reaching this branch with no manager would throw, because the null check above
                // fails into it.
                CurrentSyncPlaybackManager.IsSyncPlaybackBarHidden = true;
            }
        }

        protected virtual void CurrentSyncPlaybackManager_SyncPlaybackGroupChanged(IReadOnlyList<ICanDoPlayback> syncPlaybackGroup)
        {
            AdjustSyncPlaybackBarVisibility();
            CheckStreamProtocolsInSyncGroup();
        }

        private void CheckStreamProtocolsInSyncGroup()
        {
            if (CurrentSyncPlaybackManager != null && CurrentSyncPlaybackManager.IsSyncModeEnabled)
            {
                // Collects data source names of TCP video cells that are in the sync group. For
                // example, 2 TCP cells in a group of 5 format the message with 2 and 5.
                var videoViewModelTitlesInSyncGroupWithTCP = new List<string>();
                foreach (var videoViewModel in CellViewModels.OfType<VideoCellViewModelBase>().Where(v => v.DataInterface != null && v.DataInterface.Protocol == StreamProtocol.Tcp))
                {
                    if (CurrentSyncPlaybackManager.SyncPlaybackGroup.OfType<VideoCellViewModelBase>().Any(t => t.CellInfo == videoViewModel.CellInfo && t.CellDefinition == videoViewModel.CellDefinition))
                    {
                        // Assumes every TCP cell here has a DataSource, since its Name is read
                        // without a null check.
                        videoViewModelTitlesInSyncGroupWithTCP.Add(videoViewModel.DataSource.Name);
                    }
                }

                if (!videoViewModelTitlesInSyncGroupWithTCP.Any())
                {
                    CurrentSyncPlaybackManager.HideNotification();

                    return;
                }

                string message = string.Format(PhoenixStrings.MJPEGSource_SyncPlaybackMayNotBeAccurateTooltip,
                    videoViewModelTitlesInSyncGroupWithTCP.Count(),
                    CurrentSyncPlaybackManager.SyncPlaybackGroup.Count());

                CurrentSyncPlaybackManager.DisplayNotification(string.Empty, message);
            }
            else
            {
                // As in AdjustSyncPlaybackBarVisibility, this branch also runs when the manager is
                // null.
                CurrentSyncPlaybackManager.HideNotification();
            }
        }

        private void ExecuteSnapshot()
        {
            var videoCell = GetSelectedCellViewModel() as VideoCellViewModelBase;
            if (videoCell != null)
            {
                videoCell.SnapshotViewModel.SaveSnapShotCommand();
            }
        }

        private void LoadSelectedCamerasOnMap()
        {
            var mapCell = GetSelectedCellViewModel() as MapCellViewModel;

            mapCell?.LoadSelectedCameras();
        }

        private void ExecuteAddBookmark()
        {
            GetCurrentVideoCellViewModel()?.ToggleEditBookmarkView();
        }

        /// <summary>
        /// A wrapper method to handle selecting all cameras in the map
        /// </summary>
        private void ExecuteSelectCamerasInMapView()
        {
            var mapCellViewModel = GetSelectedCellViewModel() as MapCellViewModel;

            mapCellViewModel?.SelectCamerasInView();
        }
    }
}
