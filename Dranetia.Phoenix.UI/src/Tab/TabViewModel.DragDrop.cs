using System;
using Dranetia.Phoenix.Common.Events;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight.CommandWpf;
using NodaTime.Extensions;
using NodaTime;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Collections;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Components.CustomTabControl;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.DataTypes;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.DataTypes.Extensions;
using Dranetia.Phoenix.Interfaces;
using Dranetia.Phoenix.Interfaces.Plugins;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.Maps.Models;
using Dranetia.Phoenix.Services.Keyboard;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Cell.Maps;
using Dranetia.Phoenix.UI.Events;
using Dranetia.Phoenix.UI.FullScreen;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Monitors;
using Dranetia.Phoenix.UI.Playback;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using Dranetia.Phoenix.UI.Tucson.Core.Configuration;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.DragDrop;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Enums;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Utils;

namespace Dranetia.Phoenix.UI.Tab
{
    public partial class TabViewModel : TabViewModelBase, IDropTarget, ICellParentTabViewModel, ICustomTabControlViewModel, ITabViewModel
    {

        public void ExecuteNextBookmark()
        {
                CellViewModelBase cellViewModel = GetSelectedCellViewModel();

                // If a cell isn't selected and autosync is enabled, use the first video cell
                if (cellViewModel == null)
                {
                    if (CurrentSyncPlaybackManager != null && CurrentSyncPlaybackManager.IsAutoSyncModeEnabled)
                        cellViewModel = CellViewModels.OfType<VideoCellViewModelBase>().FirstOrDefault();
                }

                if (cellViewModel is VideoCellViewModelBase)
                {
                    ((VideoCellViewModelBase)cellViewModel).JumpToNextBookmark();
                    ProcessSendCollabTabNotification();
                }
        }

        public void ExecutePreviousBookmark()
        {
                CellViewModelBase cellViewModel = GetSelectedCellViewModel();

                // If a cell isn't selected and autosync is enabled, use the first video cell
                if (cellViewModel == null)
                {
                    if (CurrentSyncPlaybackManager != null && CurrentSyncPlaybackManager.IsAutoSyncModeEnabled)
                        cellViewModel = CellViewModels.OfType<VideoCellViewModelBase>().FirstOrDefault();
                }

                if (cellViewModel is VideoCellViewModelBase)
                {
                    ((VideoCellViewModelBase)cellViewModel).JumpToPreviousBookmark();
                    ProcessSendCollabTabNotification();
                }
        }

        /// <summary>
        /// This is the default sources dropped method.
        /// If multiple sources are dropped, they will be distributed clockwise starting with the cell dropped on.
        /// When the index 0 cell is reached, the remaining sources dropped will be distributed starting the left-most cell until all are done.
        /// </summary>
        /// <param name="droppedDataSources">All the sources dropped</param>
        /// <param name="cellDroppedOn">The cell the sources were dropped on</param>
        public virtual void HandleSourceListDrop(IList<IDataSourceStartInfo> droppedDataSources,
            CellViewModelBase cellDroppedOn)
        {
            // check that it was a maximized cell, and multiple drops coming in
            // when you drag a list of cameras, it will split them out into separate calls
            if (cellDroppedOn.IsMaximizedCellActivated && droppedDataSources != null &&
                droppedDataSources.Count > 1)
            {
                cellDroppedOn.MaximizeCellCommand.Execute(null);
            }

            var viewModelsInRowColumnOrder = GetViewModelsInRowColumnOrder();
            int cellDroppedOnIndex = viewModelsInRowColumnOrder.IndexOf(cellDroppedOn);

            HandleSourceListDrop(droppedDataSources, cellDroppedOnIndex).RunAsync();
        }

        /// <summary>
        /// Handles populating the cells with multiple sources
        /// </summary>
        /// <param name="droppedDataSources">The data sources to handle</param>
        /// <param name="cellDroppedOnIndex">The index of the cell a source was dropped on</param>
        /// <param name="cancelledDrops"></param>
        protected internal async Task HandleSourceListDrop(IList<IDataSourceStartInfo> droppedDataSources,
            int cellDroppedOnIndex, List<IDataSourceStartInfo>? cancelledDrops = null)
        {
            Log.Debug("SourceList Dropped");

            if (TabModeViewModel is { IsLocked: true })
                return;

            IgnoreCellSelectedMessages = true;
            try
            {
                List<CellViewModelBase>? viewModelsInRowColumnOrder = GetViewModelsInRowColumnOrder();
                if (viewModelsInRowColumnOrder.Count == 0 || cellDroppedOnIndex == -1)
                    return;

                ThreadSafeListWrapper<IDataSourceStartInfo> remainingDataSources =
                    new ThreadSafeListWrapper<IDataSourceStartInfo>(
                        droppedDataSources.Take(MAX_DROPPED_SOURCES).ToList());

                bool replacePlugins = remainingDataSources.Count is 1;

                List<Task> tasks = new List<Task>
                {
                    PopAndLoadDataSourceRange(cellDroppedOnIndex, viewModelsInRowColumnOrder.Count - 1,
                        remainingDataSources, cancelledDrops, replacePlugins: replacePlugins)
                };

                if (remainingDataSources.Count > 0)
                {
                    tasks.Add(PopAndLoadDataSourceRange(0, cellDroppedOnIndex - 1, remainingDataSources,
                        cancelledDrops, true, replacePlugins));
                }

                if (remainingDataSources.Count > 0)
                {
                    ExtraDataSourcesDropped(remainingDataSources.WrappedList as List<IDataSourceStartInfo>);
                }

                // Wait for all tasks to complete before returning
                await Task.WhenAll(tasks);
            }
            finally
            {
                IgnoreCellSelectedMessages = false;
                if (cellDroppedOnIndex >= 0)
                    _navigationManager.SelectCell((uint)cellDroppedOnIndex, this, true);
            }
        }

        /// <summary>
        /// Opens players when dropped data sources exceeds current layout capacity. Generally used for CameraList dropping for multi-selecting
        /// </summary>
        /// <param name="extraDataSources">The sources that couldn't be stuffed into cells</param>
        protected internal virtual void ExtraDataSourcesDropped(List<IDataSourceStartInfo> extraDataSources)
        {
            OpenItems(extraDataSources);
        }

        /// <summary>
        /// Open a videos to selected cells or to cells in layout
        ///     Precedence to replace any plugin (whatever, map or NVR) by any video, meaning that any map is replaced by any
        ///     cameras
        ///     if no cell selected:
        ///     if only one camera provided : replace current cells by camera camera will replace a plugin, not a camera
        ///     if more than one camera provided, launch layout adapted to number of cameras, replacing all cameras.
        /// </summary>
        /// <param name="launchContents">List of cameras, to open in a layout or to selected cell</param>
        /// <param name="isSelected"></param>
        public override void OpenItems(List<IDataSourceStartInfo> launchContents, bool isSelected = false)
        {
            ISerCellGridDefinition? tabOrDefaultLayout =
                TabDefinition?.Layout?.Cells?.Count > 4 ? TabDefinition.Layout : LayoutManager.FourUpLayout;
            OpenItemsInternal(launchContents, isSelected, tabOrDefaultLayout);
        }

        public override void OpenItemsInNewTab(ISerCellGridDefinition layout, List<IDataSourceStartInfo> items,
            bool isSelected = false)
        {
            OpenItemsInternal(items, isSelected, layout);
        }

        /// <summary>
        /// Open a plugin in a tab with the plugin's desired layout
        /// </summary>
        /// <param name="plugin">The plugin to launch</param>
        public override void OpenPlugin(IPluginStartInfo plugin, bool isSelected = false)
        {
            OpenPluginInternal(plugin, isSelected, TabDefinition.Layout);
        }

        /// <summary>
        /// Open map in the tab's layout, or in the 1 up layout when forceOneUpLayout is set
        /// </summary>
        /// <param name="mapModel"></param>
        /// <param name="isSelected"></param>
        public override void OpenMap(MapDrawingModel mapModel, bool isSelected = false, bool forceOneUpLayout = false)
        {
            OpenMapInternal(mapModel, isSelected, forceOneUpLayout? LayoutManager.OneUpLayout : TabDefinition.Layout);
        }

        internal bool HandleDataSource(CellViewModelBase cell, ISerDataSource serDataSource)
        {
            return TabModeViewModel != null && TabModeViewModel.HandleDataSource(cell, serDataSource);
        }

        public virtual void HandleBookmarkListDrop(BookmarkModel bookmark, CellViewModelBase cellDroppedOn)
        {
            cellDroppedOn.LoadDataSourceAtTime(bookmark.DataSourceId, bookmark.Time).RunAsync();
        }

        /// <summary>
        /// Get a list of cells in row-major order, uses GridDefinition to determine row and column
        /// </summary>
        /// <returns></returns>
        protected List<CellViewModelBase> GetViewModelsInRowColumnOrder()
        {
            return CellViewModels
                .Where(vm => vm is { CellDefinition: not null })
                .OrderBy(vm => vm.CellDefinition.Row)
                .ThenBy(vm => vm.CellDefinition.Column)
                .ToList();
        }

        /// <summary>
        /// Attempt to pop a datasources from remainingDataSources into an empty or forced (in map case) cell within [startIndex, endIndex]
        /// </summary>
        /// <param name="startIndex"></param>
        /// <param name="endIndex"></param>
        /// <param name="remainingDataSources"></param>
        /// <param name="cancelledDrops">DataSource that have been cancelled via replace plugin dialog</param>
        /// <param name="startFromBeginning"></param>
        private async Task PopAndLoadDataSourceRange(int startIndex, int endIndex,
            ThreadSafeListWrapper<IDataSourceStartInfo> remainingDataSources,
            List<IDataSourceStartInfo>? cancelledDrops = null,
            bool startFromBeginning = false, bool replacePlugins = false)
        {
            List<CellViewModelBase>? viewModelsInRowColumnOrder = GetViewModelsInRowColumnOrder();
            endIndex = Math.Min(endIndex, viewModelsInRowColumnOrder.Count - 1);

            // hmm this check becomes same thing as the call to GetViewModelsInRowColumnOrder().Count == 0 for the outer handler. Nothing wrong with checking twice. 
            if (startIndex > endIndex || remainingDataSources == null ||
                remainingDataSources.Count == 0)
                return;
            List<Task> tasks = new List<Task>();
            for (int dropCellIndex = startIndex; dropCellIndex <= endIndex; dropCellIndex++)
            {
                if (WorkspaceManager.UserPreferences.PlacingMultipleCamerasOption ==
                    PlacingMultipleCamerasOptions.CameraOnEveryCamera)
                {
                    tasks.Add(PopAndLoadDataSource(viewModelsInRowColumnOrder[dropCellIndex],
                        remainingDataSources, cancelledDrops, replacePlugins));
                }
                else if (WorkspaceManager.UserPreferences.PlacingMultipleCamerasOption ==
                         PlacingMultipleCamerasOptions.FirstCameraOnFirstEmptyCell)
                {
                    if (dropCellIndex == startIndex && !startFromBeginning || viewModelsInRowColumnOrder[dropCellIndex] is EmptyCellViewModel)
                        tasks.Add(PopAndLoadDataSource(viewModelsInRowColumnOrder[dropCellIndex],
                            remainingDataSources, cancelledDrops, replacePlugins));
                }

                if (remainingDataSources.Count == 0)
                    break;
            }

            if (tasks.Count > 0)
            {
                // Wait for all tasks in tsao range to complete
                await Task.WhenAll(tasks);
            }
        }

        /// <summary>
        /// Attempt to pop a data sources from remainingDataSources into a cell
        /// </summary>
        /// <param name="cellViewModelBase"></param>
        /// <param name="remainingDataSources"></param>
        /// <param name="cancelledDrops">DataSource that have been cancelled via replace plugin dialog</param>
        protected async Task PopAndLoadDataSource(CellViewModelBase cellViewModelBase,
            ThreadSafeListWrapper<IDataSourceStartInfo> remainingDataSources,
            List<IDataSourceStartInfo>? cancelledDrops = null,
            bool replacePlugins = false)
        {
            if (!replacePlugins && (cellViewModelBase is PluginCellViewModel || cellViewModelBase is MapCellViewModel))
                return;

            IDataSourceStartInfo? dropInfo = remainingDataSources.Take(0);
            if (dropInfo != null)
            {
                if (cancelledDrops != null && cancelledDrops.Contains(dropInfo))
                    return;

                DateTime? playbackMoment =
                    dropInfo.PlayParameter.IsLive() == false
                        ? dropInfo.PlayParameter.GetCurrentPlaybackTime(SystemClock.Instance).ToDateTimeUtc()
                        : null;

                await cellViewModelBase.LoadDataSourceAtTime(dropInfo.ID, playbackMoment);
            }
        }


        /// <summary>
        /// Checking if it is possible to drop onto this tab
        /// </summary>
        /// <param name="dragObject"></param>
        /// <returns></returns>
        public virtual bool CanDrop(IDataObject dragObject)
        {
            if (TabModeViewModel is { IsLocked: true })
                return false;

            switch (dragObject)
            {
                default:
                    return true;
            }
        }

        /// <summary>
        /// Dropping a single dataSource on a tab. Maybe can be accessed/override by children
        /// </summary>
        /// <param name="dragObject"></param>
        /// <returns></returns>
        public virtual bool Drop(IDataObject dragObject)
        {
            return false;
        }

        /// <summary>
        /// Get the next cell index that can receive a drop
        /// </summary>
        /// <param name="startIndex">Index to start from.</param>
        /// <param name="emptyOnly">If set then the drop should occur in an empty cell [even in map case], otherwise first occurred cell is acceptable</param>
        /// <returns></returns>
        protected virtual int GetNextDropCellIndex(int startIndex = 0, bool emptyOnly = true,
            IList<CellDropStatus>? cellDropStatusList = null)
        {
            lock (_cellViewModelLock)
            {
                var count = _cellViewModels.Count;
                if (startIndex >= count) startIndex = 0;

                int index = startIndex;
                do
                {
                    if (cellDropStatusList != null)
                    {
                        if (cellDropStatusList[index] == CellDropStatus.Available ||
                            (!emptyOnly && cellDropStatusList[index] != CellDropStatus.Dropped))
                        {
                            return index;
                        }
                    }
                    else
                    {
                        if (!emptyOnly || _cellViewModels[index] is EmptyCellViewModel)
                            return index;
                    }

                    index = (index + 1) % count;
                } while (index != startIndex);

                return -1;
            }
        }

        /// <summary>
        /// Backs up the sync playback state to the tab definition.
        /// </summary>
        public void BackupSyncPlaybackState()
        {
            TabDefinition.Tab.SyncPlaybackState = GetSyncPlaybackState();
        }

        public ISerPlaybackState GetSyncPlaybackState()
        {
            var syncPlaybackState = CurrentSyncPlaybackManager.GetPlaybackState();

            foreach (var cell in CellViewModels)
            {
                if (cell is VideoCellViewModelBase video && video.CellPlaybackHelper.HasSyncPlaybackTriggered())
                    video.CellInfo.RejoinSync = true;
            }

            return syncPlaybackState;
    }

        /// <summary>
        /// Restores the sync playback state from the tab definition into the sync playback manager.
        /// </summary>
        public void RestoreSyncPlaybackState(ISerPlaybackState syncPlaybackState)
        {
            if (syncPlaybackState == null)
                return;
            // NVR-112706 Turn off jumping in SyncPlaybackManager so that at VideoDataSourcLoaded it does not try to beginDataAt
            CurrentSyncPlaybackManager.RestorePlaybackState(syncPlaybackState, true, false);
            CurrentSyncPlaybackManager.SyncPlaybackState = syncPlaybackState;
        }

        public virtual async Task LoadTabDefinitionContentAsync()
        {
            if (TabDefinition != null)
            {
                await TabDefinition.SetExportPlaylistAsync();
                await TabDefinition.SetTabModeAsync();
            }
        }

        #region Cell/Tab Maximized
        public CellMaximizedModel CellMaximizedInfo
        {
            get { return _cellMaximizedInfo; }
            set
            {
                if (!ReferenceEquals(_cellMaximizedInfo, value))
                {
                    CellMaximizedModel oldInfo = _cellMaximizedInfo;
                    _cellMaximizedInfo = value;
                    CellMaximizedInfoChanged(oldInfo, _cellMaximizedInfo);
                    NotifyPropertyChanged("CellMaximizedInfo");
                }
            }
        }

        private void CellMaximizedInfoChanged(CellMaximizedModel? oldMaximizedModel, CellMaximizedModel? newMaximizedModel)
        {
            oldMaximizedModel?.MaximizedCellViewModel.CellLocationChanged(CurrentLayout);
            newMaximizedModel?.MaximizedCellViewModel.CellLocationChanged(CurrentLayout);

            bool maximizedCellExists = (newMaximizedModel != null);
            TabDefinition.Tab.MaximizedCellIndex =
                !maximizedCellExists ? null : CellViewModels.IndexOf(newMaximizedModel.MaximizedCellViewModel);

            UpdateAudioOnMaximimzeUnmaximize(newMaximizedModel, maximizedCellExists);

            ProcessSendCollabTabNotification();

            MonitorConfig? monitor = _monitorManager.LocalMonitorService.GetMonitorConfigForTabViewModel(this);

            if (monitor != null && monitor.MonitorNumber != null)
            {
                Messenger.Send(new UpdateMonitorMaximizedCellMessage(this, monitor.MonitorNumber!.Value,
                    GetMaximizedCellIndex()));
            }
        }

                private void UpdateAudioOnMaximimzeUnmaximize(CellMaximizedModel? newMaximizedModel, bool maximizedCellExists)
        {
            var videoCellVms = CellViewModels.OfType<VideoCellViewModelBase>().ToList();
            if (maximizedCellExists)
            {
                foreach (var vm in videoCellVms.Where(vm => vm != newMaximizedModel?.MaximizedCellViewModel))
                {
                    vm.AudioViewModel.Stop();
                }
            }
            else
            {
                foreach (var vm in videoCellVms)
                {
                    vm.RestoreAudio(CancellationToken.None).RunAsync();
                }
            }
        }
        #endregion



        
        private VideoCellViewModelBase? GetCurrentVideoCellViewModel()
        {
            return GetSelectedCellViewModel() as VideoCellViewModelBase;
        }

        private void ExecuteToggleSourceTooltip()
        {
            VideoCellViewModelBase? cell = GetCurrentVideoCellViewModel();
            cell?.ExecuteToggleSourceTooltip();
        }

        private void ExecuteCloseSourceTooltip()
        {
            _tooltipManager.CloseTooltip(CellCameraNameLabel.KEYBOARD_NAV_OPENED_TOOLTIP_INSTANCE_KEY);
        }

        #region Collaboration
                /// <summary>
        /// Sends a collaboration tab changed message if the tab was selected and we're allowed to send updates.
        /// </summary>
        public void ProcessSendCollabTabNotification(bool calledFromRemoteControl = false)
        {
            CheckIsDirty();

            if (!IsCollabTabUpdateAllowed) return;

            //Because when applying changes, they trigger events like layout change, data source changes 
            //and all those events will generate updated collab messages, we reject the messages that are generated 
            //while applying the payloads.
            
            if (!calledFromRemoteControl && _collabTabChangeProcessor.IsProcessing)
            {
                Log.Debug("Tab update not sent, because changes are being applied.");
                return;
            }

            _collabTabManager.NotifyTabChanged(this);
        }
        
        #endregion

        public void ProcessSendMonitorNotification()
        {
            _monitorManager?.NotifyTabChanged(this);
        }

        public ILocalMonitorService? GetLocalMonitorService() => _monitorManager?.LocalMonitorService;

        public bool HasCurrentSyncPlaybackManager()
        {
            return CurrentSyncPlaybackManager != null;
        }

        #region ITabViewModel Impelementation
        public string CustomDisplayName
        {
            get { return _customDisplayName; }
            internal set
            {
                _customDisplayName = value;
                NotifyPropertyChanged("DisplayName");
            }
        }

        public bool IsConstructing => _isConstructing;

        public bool IsSyncModeEnabled => CurrentSyncPlaybackManager?.IsSyncModeEnabled ?? false;

        public override bool HasPlugin
        {
            get => _hasPlugin;
            set => Set(ref _hasPlugin, value);
        }

        public int PluginCount
        {
            get => _pluginCount;
            set => Set(ref _pluginCount, value);
        }

        public bool IsAnyCellSelfDowngraded
        {
            get => _isAnyCellSelfDowngraded;
            set
            {
                if (Set(ref _isAnyCellSelfDowngraded, value))
                    RemoveSelfDowngradeCommand.RaiseCanExecuteChanged();
            }
        }

        #endregion

        public override string ToString()
        {
            if (TabDefinition != null)
                return TabDefinition.Name;
            return base.ToString();
        }

        /// <summary>
        /// Invokes TabSaveAs event when a tab is saved as
        /// </summary>
        /// <param name="viewModel"></param>
        protected virtual void OnTabSaveAs(TabSaveAsWindowViewModel viewModel)
        {
            TabSaveAs?.Invoke(this, new EventArgs<TabSaveAsWindowViewModel>(viewModel));
        }

        public override CellLayout GetCellLayout()
        {
            return CurrentLayout.ID.ToCellLayout();
        }

        /// <summary>
        /// Returns the index of a cell in tab's layout or -1 if cell is not in this tab's layout contents.
        /// </summary>
        /// <param name="cellInfo">Cell to search for.</param>
        /// <returns>The index of the cell.</returns>
        public int LayoutIndexOfCell(ISerCell cellInfo)
        {
            var cell = CellViewModels?.FirstOrDefault(cvm => Equals(cvm.CellInfo, cellInfo));
            if (cell != null)
            {
                return (int)cell.CellDefinition.Index;
            }

            return -1;
        }

        private async void ReceiveShowCellCallUpDialogMessage(ShowCellCallUpDialogMessage message)
        {
            if (message == null)
                return;

            // request the current active cell
            CellViewModelBase? currentCell = GetSelectedCellViewModel();

            // if the active cell is 'not' set in this tab, then we didn't have any clue what the current selected cell was
            if (currentCell == null)
                return;

            await currentCell.ShowCellCallUpDialog(message.InputKey, CallUpDialogMode.CameraCallUp);

            UpdateCellRefreshRate(currentCell as VideoCellViewModelBase);
        }

        private void ReceiveKeyMappingTriggered(KeyMappingTriggered obj)
        {
            if (obj.PressType != KeyMessageBase.KeyPressType.Down)
                return;

            CellViewModelBase? cell = GetSelectedCellViewModel();
            if (cell == null)
                return;

            switch (obj.Action)
            {
                case PhoenixAction.LockPtzCamera:
                    ExecuteLockPtzCommand();
                    break;
                case PhoenixAction.Snapshot:
                    ExecuteSnapshot();
                    break;
                case PhoenixAction.AddBookmark:
                    ExecuteAddBookmark();
                    break;
                case PhoenixAction.ToggleSourceTooltip:
                    ExecuteToggleSourceTooltip();
                    break;
                case PhoenixAction.ToggleSyncALlPlaybackGroupCommand:
                    ExecuteToggleSyncAllPlaybackGroupCommand();
                    break;
                case PhoenixAction.ToggleStatsOverlay:
                    ExecuteToggleCellStatsOverlay();
                    break;
                case PhoenixAction.ToggleStatsOverlayOnAllCells:
                    ExecuteToggleStatsOverlay();
                    break;
                case PhoenixAction.ToggleMotionOverlay:
                    ExecuteToggleCellMotionOverlay();
                    break;
                case PhoenixAction.ToggleMotionOverlayOnAllCells:
                    ExecuteToggleMotionOverlay();
                    break;
                case PhoenixAction.ToggleAnalyticsOverlay:
                    ExecuteToggleCellAnalyticsOverlay();
                    break;
                case PhoenixAction.ToggleAnalyticsOverlayOnAllCells:
                    ExecuteToggleAnalyticsOverlay();
                    break;
                case PhoenixAction.ToggleZoomToBox:
                    ExecuteToggleZoomToBoxCommand();
                    break;
                case PhoenixAction.CenterOnMap:
                    ExecuteCenterOnMapCommand();
                    break;
                case PhoenixAction.SelectCamerasOnMapView:
                    ExecuteSelectCamerasInMapView();
                    break;
                case PhoenixAction.LoadSelectedCamerasOnMap:
                    LoadSelectedCamerasOnMap();
                    break;
                case PhoenixAction.SaveTab:
                    TabSaveCommand.ExecuteIfCan();
                    break;
                case PhoenixAction.SaveTabAs:
                    TabSaveAsCommand.ExecuteIfCan();
                    break;
                case PhoenixAction.NextCameraSource:
                    NextSourceCommand.ExecuteIfCan();
                    break;
                case PhoenixAction.PreviousCameraSource:
                    PreviousSourceCommand.ExecuteIfCan();
                    break;
                case PhoenixAction.HomeOnMap:
                    if (cell is MapCellViewModel mapCell)
                    {
                        mapCell.GoToHomePosition().RunAsync();
                    }
                    break;
                case PhoenixAction.NextClip:
                    if (cell is VideoCellViewModelBase clipCell && clipCell.PlaybackManager is { } playbackManager)
                    {
                        playbackManager.JumpToNextClipAsync(true).RunAsync();
                    }
                    break;
                case PhoenixAction.PreviousClip:
                    {
                        if (cell is VideoCellViewModelBase previousClipCell && previousClipCell.PlaybackManager is { } previousPlaybackManager)
                        {
                            previousPlaybackManager.JumpToPreviousClipAsync(true).RunAsync();
                        }
                        break;
                    }
            }
        }
    }
}
