/*
 * Control order that moves a tab's maximized cell. A new index of -1 with a non-negative current
 * index un-maximizes the current cell, and a non-negative new index maximizes that cell. Both
 * cases make the same MaximizeCell call on the chosen cell. Matching indexes return false as a
 * no-op, and other combinations throw.
 */
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Tab;
using System;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.ControlOrder
{
    public class MaximizeCellOrder : TabControlOrder
    {
        private readonly int _newMaximizedCellIndex;
        private readonly int _currentMaximizedCellIndex;

        public MaximizeCellOrder(int newMaximizedCellIndex, int currentMaximizedCellIndex)
        {
            _newMaximizedCellIndex = newMaximizedCellIndex;
            _currentMaximizedCellIndex = currentMaximizedCellIndex;
        }

        public override Task Execute(TabViewModel tabViewModel)
        {
            if (tabViewModel == null)
            {
                throw new ArgumentNullException(nameof(tabViewModel));
            }

            // Example: new 2 and current 2. Nothing changes, so the order returns false without
            // touching any cell. This also covers new -1 with current -1.
            if (_newMaximizedCellIndex == _currentMaximizedCellIndex)
            {
                return Task.FromResult(false);
            }

            CellViewModelBase cell = null;

            // Example: new -1 and current 4. Cell 4 is looked up, and MaximizeCell is called on
            // it.
            if (_newMaximizedCellIndex == -1 && _currentMaximizedCellIndex >= 0)
            {
                Log.Debug($"Attempting to unmaximize cell {_currentMaximizedCellIndex}.");
                cell = GetViewModelByIndex<CellViewModelBase>(_currentMaximizedCellIndex, tabViewModel);
            }
            else if (_newMaximizedCellIndex >= 0)
            {
                Log.Debug($"Attempting to maximize cell {_newMaximizedCellIndex}.");
                cell = GetViewModelByIndex<CellViewModelBase>(_newMaximizedCellIndex, tabViewModel);
            }

            // The cell is null here only when neither branch matched. Examples: new -2, or new -1
            // with a negative current such as -3.
            if (null == cell)
            {
                throw new InvalidOperationException($"Invalid indexes - {IndexDescription}");
            }

            cell.MaximizeCell();

            return Task.FromResult(true);
        }

        private string IndexDescription => $"New index ={_newMaximizedCellIndex}, Current index = {_currentMaximizedCellIndex}";

        public override string ToString()
        {
            return $"{nameof(MaximizeCellOrder)} - {IndexDescription}";
        }
    }
}
