/*
 * Data holder naming the two cells of a swap and the tab they sit in;
 * SyncGroupSwapManager.RegisterSwapRequest reads its source and target cells.
 */
using Dranetia.Phoenix.UI.Cell;

namespace Dranetia.Phoenix.UI.Tab.SyncPlayback
{
    public class SwapCellRequest
    {
        public SwapCellRequest(CellViewModelBase sourceCell, CellViewModelBase targetCell, TabViewModel tab)
        {
            this.SourceCell = sourceCell;
            this.TargetCell = targetCell;
            this.Tab = tab;
        }

        public CellViewModelBase SourceCell { get; set; }
        public CellViewModelBase TargetCell { get; set; }
        public TabViewModel Tab { get; set; }

    }
}
