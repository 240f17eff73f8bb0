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
        /// Shows a Windows Forms dialog (file pickers) modally.
        /// </summary>
        System.Windows.Forms.DialogResult ShowModalDialog(System.Windows.Forms.CommonDialog dialog);

        /// <summary>
        /// Creates a window of type T with the view model as its data context and shows it modally, where the startup
        /// location says when one is given.
        /// </summary>
        bool? ShowModalDialog<T>(object viewModel, Window owner = null, WindowStartupLocation? startupLocation = null) where T : Window;
    }
}
