/*
 * Event data carrying the cell view model passed at construction; it cannot be reassigned
 * afterwards, so every handler reads the same value.
 */
using Dranetia.Phoenix.UI.Cell;
using System;

namespace Dranetia.Phoenix.UI.FullScreen
{
    public class MaximizedCellChangedEventArgs : EventArgs
    {
        public CellViewModelBase MaximizedCellViewModel { get; }
        public MaximizedCellChangedEventArgs(CellViewModelBase maximizedCellViewModel)
        {
            MaximizedCellViewModel = maximizedCellViewModel;
        }
    }
}
