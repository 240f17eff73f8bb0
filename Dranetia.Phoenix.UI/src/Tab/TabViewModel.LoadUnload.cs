/*
 * Loads, reloads and unloads the cells of a tab, and releases the tab's resources when it is
 * discarded. Loading builds one cell view model for each layout cell, from the saved tab cell or a
 * new cell. It then restores sync, collaborative and single playback state, and starts each cell's
 * content on the dispatcher. Sync commands stay suspended through the load, until a disposable
 * handle is released. Reloading keeps view models whose slot still holds the same cell and
 * replaces the rest, and a change of CurrentLayout triggers it. Unloading waits on a gate, leaves
 * sync groups, unloads every cell and then reopens the gate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using NodaTime;
using Dranetia.Phoenix.Common.Components.CustomTabControl;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Cell.Maps;
using Dranetia.Phoenix.UI.Tab.Investigation;
using Dranetia.Phoenix.UI.Tab.TabMode;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.DragDrop;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Phoenix.Common.Threading;

namespace Dranetia.Phoenix.UI.Tab
{
    public partial class TabViewModel : TabViewModelBase, IDropTarget, ICellParentTabViewModel, 
        ICustomTabControlViewModel, ITabViewModel
    {
        /// <summary>
        /// Reads the current NumLock toggle through Windows Forms; it uses no tab state, so it can
        /// be called without an instance.
        /// </summary>
        public static bool NumlockActive()
        {
            return (System.Windows.Forms.Control.IsKeyLocked(System.Windows.Forms.Keys.NumLock));
        }

        /// <summary>
        /// Steps run in a fixed order, with a cancellation check between them. The tab's sync state
        /// is restored, cells are built and started on the dispatcher, and the tab content is
        /// loaded. Selection is then sent and the suspension released, auto-PTZ and maximize are
        /// applied, and the tab mode loads last.
        /// </summary>
        protected override async Task LoadTabAsyncInternal(CancellationToken cancellationToken)
        {
            // The suspension holds until this handle is disposed; the finally releases it if an
            // earlier step throws or is cancelled.
            IDisposable suspendSyncCommands = CurrentSyncPlaybackManager.StartSuspendCommands();

            try
            {
                // Map tabs skip restoring tab-level sync state; every other tab type restores it
                // before any cell exists.
                if (TabDefinition.TabType != TabType.Map)
                {
                    var restoredSyncState = TabDefinition.Tab.CurrentSyncPlaybackState;
                    RestoreSyncPlaybackState(restoredSyncState);
                }

                // Precondition: the tab must be unloaded, so a second load without an unload
                // throws here, before any cell view model is created.
                if (CellViewModelsInternal.Count != 0)
                {
                    throw new InvalidOperationException(@"Load may only be called when the tab is unloaded");
                }

                // InvokeAsync with an async lambda yields a task for that lambda; the second await
                // waits for the whole lambda, including its own awaits, and not just its first
                // synchronous part.
                await await Dispatcher.InvokeAsync(async () =>
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    var serTab = TabDefinition.Tab;
                    using (CellViewModelsInternal.DeferNotification())
                    {
                        foreach (var cellDefinition in TabDefinition.Layout.Cells)
                        {
                            var cellIndex = (int)cellDefinition.Index;

                            ISerCell cell;
                            // A saved cell is reused only if the saved tab has a cell at that
                            // index and the tab mode allows it; with no tab mode, restoring is
                            // allowed. Example: a 4-cell layout and 2 saved cells give slots 2 and
                            // 3 new cells.
                            if (serTab.Cells.Count > cellIndex && (TabModeViewModel?.RestoreCellsOnLoad ?? true))
                            {
                                cell = serTab.Cells[cellIndex];
                            }
                            else
                            {
                                cell = WorkspaceManager.CreateCell();
                            }

                            var cellViewModel = CreateCellViewModel(cellDefinition, cell);
                            AddCellViewModel(cellViewModel);
                        }
                    }

                    // restore each cell's playback state
                    bool shouldBeInMultiTabSyncMode = false;
                    // Any cell's failure other than cancellation is logged and the loop moves to
                    // the next cell; cancellation is rethrown so it stops the whole load.
                    foreach (var viewModel in CellViewModels)
                    {
                        try
                        {
                            cancellationToken.ThrowIfCancellationRequested();

                            viewModel.ResetSyncPlaybackManager();

                            if (TabDefinition.IsCollaborative)
                            {
                                // This is evaluated once per cell, so each cell receives whatever
                                // the restore logic yields at that point, including states from
                                // cells already added.
                                viewModel.CellInfo.SyncPlaybackState = GetSyncPlaybackStateToRestore();
                            }

                            SetSinglePlaybackStateToRestore(viewModel as VideoCellViewModelBase);

                            // The flag latches true once any cell's state is multi-tab, and is
                            // applied to the manager only after all cells and the tab content have
                            // loaded.
                            if (!shouldBeInMultiTabSyncMode && viewModel.CellInfo?.SyncPlaybackState?.IsMultiTabSyncMode == true)
                                shouldBeInMultiTabSyncMode = true;

                            // Awaiting each Background-priority call handles the cells one after
                            // another, in collection order.
                            await Dispatcher.InvokeAsync(() =>
                            {
                                cancellationToken.ThrowIfCancellationRequested();
                                // The content load is started, not awaited, so the loop does not
                                // wait for one cell's content before handling the next.
                                viewModel.LoadCellContentAsync().RunAsync();

                                // add the video cell to the playback manager only if in sync group
                                if (viewModel is VideoCellViewModelBase cellVM && cellVM.IsInSyncGroup)
                                {
                                    // The manager's state is set before each join, so with several
                                    // in-group cells the state of the last one joined remains.
                                    CurrentSyncPlaybackManager.SyncPlaybackState = viewModel.CellInfo?.SyncPlaybackState;
                                    cancellationToken.ThrowIfCancellationRequested();
                                    CurrentSyncPlaybackManager.JoinSyncPlaybackGroup(cellVM).RunAsync();
                                    cancellationToken.ThrowIfCancellationRequested();
                                    cellVM.JoinSyncPlaybackGroupCommand.Execute(null);
                                }

                                viewModel.PropertyChanged += this.CellViewModel_PropertyChanged;
                            }, DispatcherPriority.Background, @"D:\a\1\s\UI\Tab\TabViewModel.cs", 615);
                        }
                        catch (OperationCanceledException)
                        {
                            // Rethrown so the general catch below does not swallow cancellation
                            // and let the loop continue.
                            throw;
                        }
                        catch (Exception e)
                        {
                            Log.DebugException(e, @"D:\a\1\s\UI\Tab\TabViewModel.cs", "LoadTabAsyncInternal", 642);
                        }
                    }

                    cancellationToken.ThrowIfCancellationRequested();

                    await LoadTabDefinitionContentAsync();

                    cancellationToken.ThrowIfCancellationRequested();

                    if (shouldBeInMultiTabSyncMode)
                        CurrentSyncPlaybackManager.IsMultiTabSyncModeEnabled = true;

                    cancellationToken.ThrowIfCancellationRequested();

                }, DispatcherPriority.Normal, @"D:\a\1\s\UI\Tab\TabViewModel.cs", 561);

                cancellationToken.ThrowIfCancellationRequested();

                // The continuation runs once the first task finishes, whatever its outcome, and
                // the await waits for that continuation.
                await Task.Factory.StartNew(() =>
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    // if this tab is recently active on log in,  update all cells with layoutChanged.
                    if (ShouldSendSelectionOnLoad())
                    {
                        // The stored index is clamped: if it is not below the layout's cell count,
                        // cell 0 is selected. Example: index 5 on a 4-cell layout selects cell 0.
                        var nextIndex = TabDefinition.SelectedCellIndex < CurrentLayout.Cells.Count ? (uint)TabDefinition.SelectedCellIndex : 0;
                        Log.Debug($@"Send CellSelectedMessage Tab:{DisplayName} Cell:{nextIndex}", @"D:\a\1\s\UI\Tab\TabViewModel.cs", "LoadTabAsyncInternal", 671);

                        _navigationManager.SelectCell(nextIndex, this, focusCell: false);
                    }

                    cancellationToken.ThrowIfCancellationRequested();
                    // Sync commands are released once the selection has been sent and before the
                    // sync bar visibility is adjusted.
                    suspendSyncCommands.Dispose();
                    AdjustSyncPlaybackBarVisibility();

                }).ContinueWith((ancedent) =>
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    CheckAutoPtz().RunAsync();

                    // A missing maximized index becomes -1, and the maximize command runs only if
                    // a cell is found for the index.
                    int selectedCellIndex = TabDefinition.Tab.MaximizedCellIndex ?? -1;
                    var selectedCell = GetCellByIndex(selectedCellIndex);
                    if (selectedCell != null)
                    {
                        selectedCell.MaximizeCellCommand.Execute(null);
                    }
                });

                // The tab mode loads only after the cells, the selection and the continuation have
                // completed.
                if (TabModeViewModel != null)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    await TabModeViewModel.LoadTabModeAsync();
                }
            }
            finally
            {
                suspendSyncCommands.Dispose();
            }
        }

        /// <summary>
        /// True when the workspace counts this tab as recently active and the tab is either not
        /// remote controlled or the active tab is in navigation input mode. A missing active tab,
        /// capability or navigation object falls back to the default input mode.
        /// </summary>
        private bool ShouldSendSelectionOnLoad()
        {
            var activeTabvm = WorkspaceManager.GetActiveTabViewModel();

            var inputMode = activeTabvm?.Capabilities?.Navigation?.GetCellInputMode() ?? default(CellInputMode);

            return WorkspaceManager.IsTabRecentlyActive(this) &&
                   (!TabDefinition.IsRemoteControlled || inputMode == CellInputMode.NavigationInputMode);
        }

        /// <summary>
        /// Video cells of a collaborative tab that carry a collaborative state get it, advanced by
        /// the time elapsed on the system clock, as their single playback state. Its play parameter
        /// is then handed to the view model; a non-video cell arrives here as null and is ignored.
        /// </summary>
        private void SetSinglePlaybackStateToRestore(VideoCellViewModelBase viewModel)
        {
            if (viewModel == null)
            {
                return;
            }

            if (TabDefinition.IsCollaborative && viewModel.CellInfo.CollaborativePlaybackState != null)
            {
                var cell = viewModel.CellInfo;
                cell.SinglePlaybackState =
                    cell
                        .CollaborativePlaybackState
                        .AdjustForElapsedTime(SystemClock.Instance);

                viewModel.AddVideoPlayParameter = cell?.SinglePlaybackState?.PlayParameter;
            }
        }

        /// <summary>
        /// Priority: a collaborative tab's stored state, advanced for elapsed time, comes first,
        /// then the saved tab's own sync state, then the last non-null state among current cells.
        /// Example: cell states A, null, B with no tab state give B.
        /// </summary>
        private ISerPlaybackState GetSyncPlaybackStateToRestore()
        {
            var collaborativePlaybackState = TabDefinition.CurrentSyncPlaybackState;

            if (TabDefinition.IsCollaborative && collaborativePlaybackState != null)
            {
                // The adjusted state is written back to the definition and then returned.
                TabDefinition.CurrentSyncPlaybackState = collaborativePlaybackState
                    .AdjustForElapsedTime(SystemClock.Instance);
                return TabDefinition.CurrentSyncPlaybackState;
            }

            var cellPlaybackState = CellViewModels.Select(vm => vm.CellInfo.SyncPlaybackState)
                .LastOrDefault(state => state != null);

            return TabDefinition.Tab.SyncPlaybackState ?? cellPlaybackState;

        }

        /// <summary>
        /// The flag is cleared before the data source lookup, so the check runs at most once per
        /// setting of the flag. PTZ is activated on the dispatcher only for a selected video cell
        /// whose data source should start in PTZ mode.
        /// </summary>
        private async Task CheckAutoPtz()
        {
            if (IsNewWindowCheckAutoPtz)
            {
                IsNewWindowCheckAutoPtz = false;
                var cell = GetSelectedCellViewModel();
                if (cell != null)
                {
                    var dataSource = await _securityManager.Repository.DataSources.GetDataSourceAsync(cell.CellInfo.DataSourceID, false);
                    if (cell.ShouldDataSourceStartInPtzMode(dataSource))
                    {
                        if (cell is VideoCellViewModelBase videoCell)
                        {
                            await Dispatcher.InvokeAsync(() => { videoCell.ExecuteActivatePtzCommand(); }, DispatcherPriority.Background, @"D:\a\1\s\UI\Tab\TabViewModel.cs", 782);
                        }
                    }
                }
            }
        }

        public override async Task UnloadTabAsync()
        {
            Log.DebugFormat1("\"{0}\"", DisplayName, @"D:\a\1\s\UI\Tab\TabViewModel.cs", "UnloadTabAsync", 797);

            try
            {
                // If waiting for the gate fails or times out after ten seconds, the method returns
                // before the second try, so the cells stay loaded and this call does not reopen
                // the gate.
                await _gate.WaitForGateToOpen(TimeSpan.FromSeconds(10), shouldCancel: false);
            }
            catch (Exception)
            {
                return;
            }
            try
            {
                _isUnloading = true;

                // Clean up the processor when the tab is unloaded so it doesn't keep watching after tab move or close
                _collabTabChangeProcessor.OnUnload();

                if (TabModeViewModel != null)
                {
                    await TabModeViewModel.UnloadTabModeAsync();
                }

                // Back up the sync state before the cells are individually removed, so that tabs without cells 
                // (such as a fresh map) can still save playback state for the tab.
                CurrentSyncPlaybackManager.BackupSyncPlaybackState(true);

                // ToList starts every cell's unload at once; each lambda runs until its first
                // await. Leaving the sync group sits in a try, so content is unloaded and cleaned
                // up even if leaving throws.
                var unloadTasks = CellViewModels.Select(async (vm) =>
                {
                    try
                    {
                        if (vm is ICanDoPlayback playbackCell)
                        {
                            CurrentSyncPlaybackManager?.LeaveSyncPlaybackGroup(playbackCell, false, false);
                        }
                    }
                    finally
                    {
                        await vm.UnloadCellContentAsync(true);
                        vm.Cleanup();
                    }
                }).ToList();
                // The view models leave the collection right after their unloads start, not after
                // those unloads finish.
                ClearCellViewModels();

                // The double await waits for all cell unloads; if one throws, base unloading is
                // skipped, but the finally still reopens the gate.
                await await Dispatcher.InvokeAsync(
                    () => Task.WhenAll(unloadTasks),
                    DispatcherPriority.Normal,
                    @"D:\a\1\s\UI\Tab\TabViewModel.cs", 846);

                await base.UnloadTabAsync();
            }
            finally
            {
                // The gate reopens and the unloading flag clears whether the unload finished or
                // threw.
                _gate.OpenGate();
                _isUnloading = false;
            }
        }

        /// <summary>
        /// Each slot of the new layout takes its cell from the old view model with that index, then
        /// from the saved tab, then from a new cell appended to the saved tab. Reused view models
        /// keep their place, others are replaced, and view models past the layout's end are removed
        /// and unloaded.
        /// </summary>
        protected override async Task ReloadTabAsyncInternal()
        {
            var oldViewModels = new List<CellViewModelBase>(CellViewModels);
            var visibleViewModels = new List<CellViewModelBase>();

            // The sync state is backed up before any cell is unloaded or removed, and is restored
            // at the end if sync mode is on.
            CurrentSyncPlaybackManager?.BackupSyncPlaybackState(true);

            var serTab = TabDefinition.Tab;

            // The active index is captured before the rebuild and used later for the selection.
            var selectedIndex = serTab.ActiveCellIndex;

            oldViewModels.ForEach((vm) => vm.IsSelected = false);

            // trim cells to match new layout
            if (TabModeViewModel is SequenceTabModeViewModel)
            {
                // In sequence mode, saved cells beyond the number of old view models are dropped
                // from the saved tab before slots are resolved. Example: 3 view models and 5 saved
                // cells leave 3 saved cells.
                int startIndex = oldViewModels.Count;
                while(serTab.Cells.Count > startIndex)
                {
                    serTab.Cells.RemoveAt(startIndex);
                }
            }
            

            foreach (var cellDefinition in CurrentLayout.Cells)
            {
                var cellIndex = (int)cellDefinition.Index;
                var vm = oldViewModels.FirstOrDefault(v => (int)v.CellDefinition.Index == cellIndex);

                ISerCell cell;
                if (vm != null)
                {
                    cell = vm.CellInfo;
                }
                else if (serTab.Cells.Count > cellIndex)
                {
                    cell = serTab.Cells[cellIndex];
                }
                else
                {
                    cell = WorkspaceManager.CreateCell();
                    serTab.Cells.Add(cell);
                }

                // Because cell was taken from vm when vm exists, the id check then holds, so reuse
                // mostly depends on the old list being longer than the slot index. Example: 2 old
                // models, slot 1 is reused, while slot 2 would be replaced.
                if (oldViewModels.Count > cellIndex && vm?.CellInfo?.Id == cell.Id)
                {
                    vm.CellDefinition = cellDefinition;
                    vm.CellLocationChanged(CurrentLayout);

                    await await Dispatcher.InvokeAsync(
                        async () =>
                        {
                            // Reused cells have their content unloaded here and load it again with
                            // the other visible cells below.
                            await vm.UnloadCellContentAsync(false);
                            visibleViewModels.Add(vm);
                        },
                        DispatcherPriority.Normal, @"D:\a\1\s\UI\Tab\TabViewModel.cs", 925);
                }
                else
                {
                    if (vm != null)
                    {
                        await await Dispatcher.InvokeAsync(
                            async () =>
                            {
                                await vm.UnloadCellContentAsync(false);
                                vm.Cleanup();
                            },
                            DispatcherPriority.Normal, @"D:\a\1\s\UI\Tab\TabViewModel.cs", 940);

                        var index = CellViewModels.IndexOf(vm);
                        if (index >= 0)
                        {
                            RemoveCellViewModelAt(index, true);
                        }
                    }

                    // New view models are added at the end of the collection; the sort inside the
                    // lock puts them back in index order.
                    vm = CreateCellViewModel(cellDefinition, cell);
                    visibleViewModels.Add(vm);
                    AddCellViewModel(vm);
                }
            }

            if (ShouldSendSelectionOnLoad())
            {
                // Cell selection uses the same clamping as loading: an active index not below the
                // new cell count selects cell 0.
                var nextIndex = selectedIndex < CurrentLayout.Cells.Count ? (uint)selectedIndex : 0;
                Log.Debug("Send CellSelectedMessage Tab:" + DisplayName + "  Cell:" + nextIndex, @"D:\a\1\s\UI\Tab\TabViewModel.cs", "ReloadTabAsyncInternal", 963);
                _navigationManager.SelectCell(nextIndex, this, focusCell: false);
            }

            // Select is lazy, so no cell starts loading here; the loads start when the list is
            // built inside the dispatcher call below, after the extras have been removed.
            var loadTasks = visibleViewModels.Select((vm) => vm.LoadCellContentAsync()); // Load the cells in the new layout

            // Example: a new 4-cell layout gives a maximum index of 3, so a view model at index 5
            // counts as an extra; one with no cell definition compares false and is kept.
            var maxIndex = CurrentLayout.Cells.Count - 1;

            // Clean up extra removed cells
            List<CellViewModelBase> removedExtras;
            // Removal and sorting run under the lock so the collection is not changed by other
            // holders of the lock between finding an extra and removing it.
            lock (_cellViewModelLock)
            {
                removedExtras = CellViewModels.Where(vm => vm.CellDefinition?.Index > maxIndex).ToList();
                foreach (var viewModel in removedExtras)
                {
                    var index = CellViewModelsInternal.IndexOf(viewModel);
                    RemoveCellViewModelAt(index, true);
                }

                CellViewModelsInternal.Sort(cell => cell.CellDefinition.Index);
            }

            // ToList starts these unloads immediately, outside the lock, and each cleans up only
            // after its content is unloaded.
            var unloadTasks = removedExtras.Select(async vm =>
            {
                await vm.UnloadCellContentAsync(true);
                vm.Cleanup();
            }).ToList();

            // The loads are awaited before the unloads, and the sync bar and stream protocol
            // checks run only after both, at Input priority.
            await Dispatcher.InvokeAsync(async () =>
            {
                await Task.WhenAll(loadTasks.ToList());
                await Task.WhenAll(unloadTasks);
                AdjustSyncPlaybackBarVisibility();
                CheckStreamProtocolsInSyncGroup();
            }, DispatcherPriority.Input, @"D:\a\1\s\UI\Tab\TabViewModel.cs", 1005);

            // Sync playback is restored only when a manager exists, holds a state and has sync
            // mode enabled; the restore is started and not awaited.
            if ((CurrentSyncPlaybackManager != null)
                && (CurrentSyncPlaybackManager.SyncPlaybackState != null)
                && CurrentSyncPlaybackManager.IsSyncModeEnabled)
            {
                CurrentSyncPlaybackManager.RestoreSyncPlaybackStateAsync().RunAsync();
            }
        }

        private async Task GetSaveTabPermission()
        {
            try
            {
                if (TabDefinition.Tab.SerDataObject != null)
                {
                    // A missing user counts as a local admin. Saving is allowed only for a
                    // non-admin or a multi-site configuration, and only if the data object is
                    // editable. Example: a local admin on one site gets false whatever CanEdit
                    // says.
                    this.HasSaveTabPermission = (!(_securityManager.SerUser?.IsLocalAdmin ?? true) || _loginManager.ConfigurationModel.UseMultipleSites) &&
                                                ((IModifiableResource)(TabDefinition.Tab.SerDataObject)).CanEdit;
                }

                this.HasSaveCollabTabPermission = await _securityManager.Repository.HasCollabTabPermission();
            }
            catch (Exception ex)
            {
                Log.DebugException(ex, @"D:\a\1\s\UI\Tab\TabViewModel.cs", "GetSaveTabPermission", 1048);
                // Any failure, including a data object that is not an IModifiableResource, denies
                // tab saving; the collaborative permission keeps its earlier value.
                this.HasSaveTabPermission = false;
            }
        }

        /// <summary>
        /// Releases subscriptions, handlers and messenger registration, then the tab mode and each
        /// cell. Next come the playback manager and its factory entry and both timers; the base
        /// cleanup runs last.
        /// </summary>
        public override void Cleanup()
        {
            Log.Debug(DisplayName, @"D:\a\1\s\UI\Tab\TabViewModel.cs", "Cleanup", 1055);

            _monitorRegistration.Dispose();
            _videoLoadUnloadSubscription.Dispose();
            _collabTabChangeProcessor.Dispose();

            PropertyChanged -= OnPropertyChanged;
            CellViewModelsInternal.CollectionChanged -= CellViewModelsInternal_CollectionChanged;
            RemovePropertyChanged(CellViewModelsInternal);

            Messenger.Unregister(this);

            if (TabModeViewModel != null)
            {
                TabModeViewModel.Cleanup();
                TabModeViewModel = null;
            }

            // The collection is copied first so the loop does not walk the live collection while
            // each cell cleans up.
            foreach (var viewModel in CellViewModels.ToArray())
            {
                viewModel.Cleanup();
            }

            CurrentSyncPlaybackManager.SyncPlaybackGroupChanged -= this.CurrentSyncPlaybackManager_SyncPlaybackGroupChanged;
            CurrentSyncPlaybackManager.Dispose();
            PlaybackManagerFactory.UnRegister(TabViewModelId.ToString());

            if (_saveStatusChangedTimer != null)
            {
                _saveStatusChangedTimer.Stop();
                _saveStatusChangedTimer = null;
            }

            if (_collabTabDigitalPtzUpdateTimer != null)
            {
                _collabTabDigitalPtzUpdateTimer.Stop();
                _collabTabDigitalPtzUpdateTimer = null;
            }

            base.Cleanup();
        }

        /// <summary>
        /// As an async void handler it must catch reload failures itself, since an exception
        /// escaping it would not reach any caller; the failure is logged as a warning.
        /// </summary>
        public async void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!e.PropertyName.Equals("TabDefinition"))
            {
                if (e.PropertyName.Equals("CurrentLayout"))
                {
                    try
                    {
                        await ReloadTabAsync();
                    }
                    catch (Exception ex)
                    {
                        Log.WarnException(@"Failed to reload tab " + DisplayName + @" on layout change", ex, @"D:\a\1\s\UI\Tab\TabViewModel.cs", "OnPropertyChanged", 1127);
                    }
                }

                // The timer starts only when the status changes to Saved, not for other save
                // statuses.
                if (e.PropertyName.Equals("SaveStatus") && SaveStatus == InvestigationSaveStatus.Saved)
                {
                    _saveStatusChangedTimer?.Start();
                }
            }
        }

        public override void OnSaved()
        {
            // A collaborative tab that is still dirty has its current definition stored as the
            // saved one before the status becomes Saved and the dirty flag is cleared.
            if (TabDefinition.IsCollaborative && CheckIsDirty())
            {
                SavedDefinition = TabDefinition;
            }
            SaveStatus = InvestigationSaveStatus.Saved;
            NotifyPropertyChanged(nameof(SavedDefinition));
            IsDirty = false;
            NotifyPropertyChanged(nameof(DisplayName));
        }

        /// <summary>
        /// Empty here; derived classes can override it to set up sync playback state.
        /// </summary>
        protected virtual void InitSyncPlaybackState(ISerPlaybackState playbackState = null)
        {
        }

        private CellViewModelBase CreateCellViewModel(ISerCellDefinition cellDefinition, ISerCell cellInfo)
        {
            CellViewModelBase result = null;

            // The cell definition and the cell data reach the new view model through this context,
            // under the keys that cell view models read.
            var context = new ViewModelContext(new Dictionary<string, object> {
                { CellViewModelBase.CellDefinitionKey, cellDefinition },
                { CellViewModelBase.CellInfoKey, cellInfo } });

            if (cellInfo != null)
            {
                switch (cellInfo.ContentType)
                {
                    case CellContentType.Video:
                        result = ViewModelLocator.LocateViewModel<VideoCellViewModel>(context);
                        break;

                    case CellContentType.PluginCell:
                        result = ViewModelLocator.LocateViewModel<PluginCellViewModel>(context);
                        break;

                    case CellContentType.OverlayPluginCell:
                        result = ViewModelLocator.LocateViewModel<OverlayPluginCellViewModel>(context);
                        break;

                    case CellContentType.Empty:
                        result = ViewModelLocator.LocateViewModel<EmptyCellViewModel>(context);
                        break;

                    case CellContentType.Map:
                        result = ViewModelLocator.LocateViewModel<MapCellViewModel>(context);
                        break;
                }
            }

            // A null cell, an unmatched content type or a locator that returns nothing all produce
            // an empty cell, so a view model is always returned.
            if (result == null)
            {
                result = ViewModelLocator.LocateViewModel<EmptyCellViewModel>(context);
            }

            // Each new view model is placed in the current layout before it is returned.
            result.CellLocationChanged(CurrentLayout);

            return result;
        }

        private void UpdateCollabTabDigitalPtzState()
        {
            try
            {
                if (IsCollabTabUpdateAllowed)
                {
                    var hasDigitalStateChanged = false;

                    // Every video cell whose digital PTZ changed backs up its state, but only one
                    // collaborative notification is sent for all of them.
                    foreach (var video in CellViewModels.OfType<VideoCellViewModelBase>())
                    {
                        if ((video.CellInfo != null) && video.HasDigitalPtzStateChanged())
                        {
                            video.BackupPtzState();
                            hasDigitalStateChanged = true;
                        }
                    }

                    if (hasDigitalStateChanged)
                    {
                        ProcessSendCollabTabNotification(false);
                    }
                }
            }
            catch (Exception e)
            {
                Log.DebugException(e, @"D:\a\1\s\UI\Tab\TabViewModel.cs", "UpdateCollabTabDigitalPtzState", 1249);
            }

            // The timer is restarted after each pass, including failed ones, unless Cleanup has
            // already stopped it and set it to null.
            _collabTabDigitalPtzUpdateTimer?.Start();
        }

        public Dranetia.Phoenix.UI.Prime.Salvo.SavedViews.ISavedViewManager SavedViewManager
        {
            get { return _savedViewManager; }
            // The private setter raises the change notification so bound views pick up a replaced
            // manager.
            private set
            {
                _savedViewManager = value;
                NotifyPropertyChanged("SavedViewManager");
            }
        }
    }
}
