/*
 * Control order that makes one video cell join or leave its tab's synchronized playback group,
 * according to the stored flag.
 */
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Tab;
using System;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.ControlOrder
{
    public class ToggleSyncPlaybackOrder : TabControlOrder
    {
        private readonly int _cellIndex;
        private readonly bool _isSyncd;

        public ToggleSyncPlaybackOrder(int cellIndex, bool isSyncd)
        {
            _cellIndex = cellIndex;
            _isSyncd = isSyncd;
        }

        public override Task Execute(TabViewModel tabViewModel)
        {
            if (tabViewModel == null)
            {
                throw new ArgumentNullException(nameof(tabViewModel));
            }

            // A cell at this index that is not a video cell raises CellNotFoundException.
            var cell = GetViewModelByIndex<VideoCellViewModelBase>(_cellIndex, tabViewModel);

            if (_isSyncd)
            {
                cell.JoinSyncPlaybackGroup();
            }
            else
            {
                cell.LeaveSyncPlaybackGroup();
            }

            // Completes with true once the join or leave call returns, without reporting its own
            // outcome.
            return Task.FromResult(true);
        }

        public override string ToString()
        {
            return $"{nameof(ToggleSyncPlaybackOrder)} - Cell: {_cellIndex}, IsSyncd: {_isSyncd}.";
        }
    }
}
