/*
 * Gives a cell access to its parent window, tab container view model and messenger token, and
 * control over the cell call-up dialog.
 */
using Dranetia.Phoenix.UI.Tab;
using System.Windows;

namespace Dranetia.Phoenix.UI.View
{
    public interface ICellParentDetail
    {
        Window ParentWindow { get; }
        TabContainerViewModelBase ContainerViewModel { get; }
        object ParentWindowMessengerToken { get; }

        /// <summary>
        /// By default nothing is forced closed and the desire is UseSelected.
        /// </summary>
        void SetCellCallUpDialog(bool forceClosed = false, CellCallUpDialogParentDesire cellCallUpDialogDesire = CellCallUpDialogParentDesire.UseSelected);
    }
}
