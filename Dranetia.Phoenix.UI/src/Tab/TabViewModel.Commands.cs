using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Interfaces.Plugins;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Cell.Maps;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Prime.PluginsList;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Tab
{
    /// <summary>
    /// The cell lookups and command handlers of the tab that its other parts call.
    /// </summary>
    public partial class TabViewModel
    {
        private bool _isThinCellBorder;

        /// <summary>
        /// The selected cell of this tab, or null when none is.
        /// </summary>
        public CellViewModelBase GetSelectedCellViewModel()
        {
            return CellViewModels.FirstOrDefault(cell => cell.IsSelected);
        }

        /// <summary>
        /// The selected cell as a cell of this tab (its position among the cells), or null.
        /// </summary>
        public ITabCell FindSelected()
        {
            var selected = GetSelectedCellViewModel();
            int index = selected == null ? -1 : CellViewModels.IndexOf(selected);
            return index < 0 ? null : new TabCell(this, index);
        }

        /// <summary>
        /// The cell at a position of this tab; null when the cell is of another tab or out of range.
        /// </summary>
        public CellViewModelBase GetCellViewModel(ITabCell cell)
        {
            if (cell == null || cell.TabViewModel != this)
            {
                return null;
            }
            var cells = CellViewModels;
            return cell.Id >= 0 && cell.Id < cells.Count ? cells[cell.Id] : null;
        }

        /// <summary>
        /// The cell at a position among the cells, or null.
        /// </summary>
        private CellViewModelBase FindByIndex(uint index)
        {
            var cells = CellViewModels;
            return index < cells.Count ? cells[(int)index] : null;
        }

        /// <summary>
        /// Whether the cells are drawn with thin borders.
        /// </summary>
        public bool IsThinCellBorder
        {
            get => _isThinCellBorder;
            set => Set(ref _isThinCellBorder, value);
        }

        /// <summary>
        /// Runs a playback command on the cell's playback manager once the tab mode allows the
        /// action, then tells the collaborating clients.
        /// </summary>
        private async Task RunCommand(Func<IPlaybackManager, Task> command, UserPlaybackAction action, ICanDoPlayback playbackCell,
            CellViewModelBase cell)
        {
            var playbackManager = playbackCell?.GetCurrentPlaybackManager();
            if (playbackManager == null || cell == null || !OnPerformingUserPlaybackAction(cell.CellDescriptor, action))
            {
                return;
            }

            await command(playbackManager);
            ProcessSendCollabTabNotification();
        }

        private async void ExecuteGoLiveCommand()
        {
            CellViewModelBase cell = GetSelectedCellViewModel();
            var playbackCell = cell as ICanDoPlayback;
            if (playbackCell == null || !playbackCell.IsPlaybackMode())
            {
                return;
            }

            await RunCommand(manager => manager.GoLive(true), UserPlaybackAction.GoLive, playbackCell, cell);
        }

        private void ExecuteNextSourceCommand()
        {
            _tabCellNextPreviousHelper.LoadNextDataSource();
        }

        private void ExecutePreviousSourceCommand()
        {
            _tabCellNextPreviousHelper.LoadPreviousDataSource();
        }

        /// <summary>
        /// Puts the tab in a new mode of the given type (a TabModeModel type).
        /// </summary>
        private void ExecuteChangeTabModeCommand(Type tabModeType)
        {
            if (tabModeType != null && TabDefinition != null && TabDefinition.TabMode?.GetType() != tabModeType)
            {
                TabDefinition.SetTabModeAsync(tabModeType).RunAsync();
            }
        }

        /// <summary>
        /// Gives every cell that lowered its own video quality its quality back.
        /// </summary>
        private Task ExecuteRemoveSelfDowngradeCommand()
        {
            return Task.WhenAll(CellViewModels.OfType<VideoCellViewModelBase>()
                .Where(cell => cell.IsSelfDowngraded)
                .Select(cell => cell.RemoveSelfDowngradeCommand.ExecuteAsync()));
        }

        private void ExecuteSetAspectRationCommand(VideoAspectRatioMode aspectRatio)
        {
            VideoAspectRatio = aspectRatio;
        }

        private void ExecuteSetThinCellBorderCommand(bool isThin)
        {
            IsThinCellBorder = isThin;
        }

        /// <summary>
        /// Loads a plugin into a cell of this tab, in place of what the cell shows.
        /// </summary>
        private void ReceiveLoadPluginMessage(LoadPluginMessage message)
        {
            var cell = message?.Cell;
            if (cell == null || message.Plugin == null || CellViewModels.IndexOf(cell) == -1)
            {
                return;
            }

            LoadPlugin(cell, message.Plugin).RunAsync();
        }

        public async Task LoadPlugin(CellViewModelBase cellToReplace, IPluginStartInfo plugin)
        {
            var cellInfo = WorkspaceManager.CreateCell();
            cellInfo.ContentType = CellContentType.PluginCell;
            cellInfo.PluginID = plugin.ID;
            cellInfo.PluginKey = plugin.Key;

            var pluginCell = ViewModelLocator.LocateViewModel<PluginCellViewModel>(new ViewModelContext(new Dictionary<string, object>
            {
                {CellViewModelBase.CellDefinitionKey, CurrentLayout.Cells[(int)cellToReplace.CellDefinition.Index]},
                {CellViewModelBase.CellInfoKey, cellInfo},
            }));

            var selectNewCell = cellToReplace.IsSelected;
            await ReplaceCell(cellToReplace, pluginCell);
            if (selectNewCell)
            {
                cellToReplace.IsSelected = false;
                pluginCell.IsSelected = true;
            }
            ProcessSendCollabTabNotification();
        }

        /// <summary>
        /// Turns an overlay plugin cell back into a plain video cell of the same data source, playing from the
        /// playback state given (a collaborating client's order, so it is not announced again).
        /// </summary>
        public Task SwapCellTypeForVideoCell(CellViewModelBase cell, ISerPlaybackState playbackState)
        {
            var dataSourceId = (cell as VideoCellViewModelBase)?.DataSource?.ID ?? cell?.CellInfo?.DataSourceID;
            return LoadVideo(cell, dataSourceId, singlePlaybackStateToRestore: playbackState, sendCollabTabNotification: false);
        }

        /// <summary>
        /// Shows the simple motion overlay on every video cell, or hides it on every one when the
        /// first shows it.
        /// </summary>
        private void ExecuteToggleMotionOverlay()
        {
            var cells = CellViewModels.OfType<VideoCellViewModelBase>().ToList();
            bool show = !cells.Any(cell => cell.ShowSimpleMotionOverlay);
            cells.ForEach(cell => cell.ShowSimpleMotionOverlay = show);
        }

        private void ExecuteToggleCellAnalyticsOverlay()
        {
            var cell = GetCurrentVideoCellViewModel();
            if (cell != null)
            {
                cell.ShowAdvancedAnalyticsBoundingBoxes = !cell.ShowAdvancedAnalyticsBoundingBoxes;
            }
        }

        private void ExecuteToggleAnalyticsOverlay()
        {
            var cells = CellViewModels.OfType<VideoCellViewModelBase>().ToList();
            bool show = !cells.Any(cell => cell.ShowAdvancedAnalyticsBoundingBoxes);
            cells.ForEach(cell => cell.ShowAdvancedAnalyticsBoundingBoxes = show);
        }

        /// <summary>
        /// Centres the tab's map on the camera of the selected video cell.
        /// </summary>
        private void ExecuteCenterOnMapCommand()
        {
            var number = GetCurrentVideoCellViewModel()?.DataSource?.Number;
            var mapCell = CellViewModels.OfType<MapCellViewModel>().FirstOrDefault();
            if (number.HasValue && mapCell?.MapViewModel != null)
            {
                mapCell.MapViewModel.TryCenterOnMarkerWithNumber(number.Value, true).RunAsync();
            }
        }

        /// <summary>
        /// Loads a cell swapped into place and lets the old one go: it is unloaded and cleaned up
        /// as asked, then the swap's sync playback request runs against the new cell.
        /// </summary>
        [Obsolete("Runs late on the dispatcher; callers must not rely on the new cell being loaded.")]
        private async Task HandleCellLoadingDataSource(int index, CellViewModelBase newCell, CellViewModelBase oldCell, bool cleanupOldCell,
            bool unloadOldCell, bool backupSyncPlaybackState, bool sendCollabTabNotification)
        {
            if (unloadOldCell)
            {
                await oldCell.UnloadCellContentAsync();
            }
            if (cleanupOldCell)
            {
                oldCell.Cleanup();
            }

            await newCell.LoadCellContentAsync();
            _cellSwapManager.RunSwapRequest(newCell);

            if (sendCollabTabNotification)
            {
                ProcessSendCollabTabNotification();
            }
        }
    }
}
