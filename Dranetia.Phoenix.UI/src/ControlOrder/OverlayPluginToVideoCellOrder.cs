/*
 * Control order that asks the tab to swap the cell at the stored index for a video cell, passing
 * along the stored playback state.
 */
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Serenity.Interfaces.Custom;
using System;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.ControlOrder
{
    public class OverlayPluginToVideoCellOrder : TabControlOrder
    {
        private readonly int _cellIndex;
        private readonly string _dataSourceId;
        private readonly ISerPlaybackState _playbackState;

        public OverlayPluginToVideoCellOrder(int cellIndex, string dataSourceId, ISerPlaybackState playbackState)
        {
            _cellIndex = cellIndex;
            _dataSourceId = dataSourceId;
            _playbackState = playbackState;
        }

        public override Task Execute(TabViewModel tabViewModel)
        {
            if (tabViewModel == null)
            {
                throw new ArgumentNullException(nameof(tabViewModel));
            }

            // Any cell type at this index is accepted. A missing index throws
            // CellNotFoundException before the swap.
            var cell = GetViewModelByIndex<CellViewModelBase>(_cellIndex, tabViewModel);

            tabViewModel.SwapCellTypeForVideoCell(cell, _playbackState);

            // Completes with true as soon as SwapCellTypeForVideoCell returns.
            return Task.FromResult(true);
        }

        public override string ToString()
        {
            return $"{nameof(OverlayPluginToVideoCellOrder)} - Cell: {_cellIndex}, Datasource {_dataSourceId}";
        }
    }
}
