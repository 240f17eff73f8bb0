/*
 * Control order that closes the cell with the stored index on a tab. It returns the tab's own
 * close task so callers can await it.
 */
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Tab;
using System;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.ControlOrder
{
    public class CloseCellOrder : TabControlOrder
    {
        private readonly int _cellIndex;

        public CloseCellOrder(int cellIndex)
        {
            _cellIndex = cellIndex;
        }

        public override Task Execute(TabViewModel tabViewModel)
        {
            if (tabViewModel == null)
            {
                throw new ArgumentNullException(nameof(tabViewModel));
            }

            // Throws CellNotFoundException when no cell has this index, before CloseCell is
            // reached.
            var cell = GetViewModelByIndex<CellViewModelBase>(_cellIndex, tabViewModel);

            return tabViewModel.CloseCell(cell);
        }

        public override string ToString()
        {
            return $"{nameof(CloseCellOrder)} - Cell: {_cellIndex}";
        }
    }
}
