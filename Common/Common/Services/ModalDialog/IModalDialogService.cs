using System.Windows;

namespace Dranetia.Phoenix.Common.Services.ModalDialog
{
    /// <summary>
    /// Shows windows as modal dialogs.
    /// </summary>
    public interface IModalDialogService
    {
        bool? ShowModalDialog(Window window);

        /// <summary>
        /// Creates a window of type T with the view model as its data context and shows it modally.
        /// </summary>
        bool? ShowModalDialog<T>(object viewModel, Window owner = null) where T : Window, new();
    }
}
