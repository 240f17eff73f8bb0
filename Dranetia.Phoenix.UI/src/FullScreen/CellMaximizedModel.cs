/*
 * Settable holder for one cell view model reference, the maximized cell.
 */
using Dranetia.Phoenix.UI.Cell;

namespace Dranetia.Phoenix.UI.FullScreen
{
    public class CellMaximizedModel
    {
        public CellViewModelBase MaximizedCellViewModel { get; set; }
    }
}
