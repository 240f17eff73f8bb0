/*
 * Base for orders that act on a tab, supplying a lookup of a cell view model by type and
 * definition index.
 */
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Tab;
using System;
using System.Linq;

namespace Dranetia.Phoenix.UI.ControlOrder
{
    public abstract class TabControlOrder : ControlOrder<TabViewModel>
    {
        protected virtual T GetViewModelByIndex<T>(int cellIndex, TabViewModel tabViewModel) where T : CellViewModelBase
        {
            if (tabViewModel == null)
            {
                throw new ArgumentNullException(nameof(tabViewModel));
            }

            // Filters by type before index. For example, if index 3 holds a non-video cell, a
            // lookup with a video cell type throws. With duplicate indexes the first match wins.
            var cell = tabViewModel.CellViewModels
                .OfType<T>()
                .FirstOrDefault(c => c.CellDefinition.Index == cellIndex);

            if (cell == null)
            {
                throw new CellNotFoundException($"Cell index = {cellIndex}");
            }

            return cell;
        }
    }
}
