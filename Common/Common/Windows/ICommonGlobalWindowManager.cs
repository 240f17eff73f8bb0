using System.Windows;
using Dranetia.Phoenix.Common.Dialogs;

namespace Dranetia.Phoenix.Common.Windows
{
    /// <summary>
    /// Opens the client's windows and its common dialogs.
    /// </summary>
    public interface ICommonGlobalWindowManager
    {
        void ShowErrorDialog(ErrorDialogViewModel viewModel);

        /// <summary>
        /// The path of the file chosen, or null when the dialog was cancelled.
        /// </summary>
        string ShowOpenFileDialog(string title, string defaultExtension, string filter);

        /// <summary>
        /// The folder chosen, or null when the dialog was cancelled.
        /// </summary>
        string ShowSelectFolderDialog(string initialDirectory);

        /// <summary>
        /// Creates a window of type T with the data context and owner given.
        /// </summary>
        T CreateWindow<T>(object dataContext, Window owner) where T : Window, new();

        void CloseWindow(Window window);
    }
}
