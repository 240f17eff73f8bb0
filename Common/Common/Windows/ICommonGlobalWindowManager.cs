using System.Collections.Generic;
using System.Configuration;
using System.Windows;
using Dranetia.Phoenix.Common.ViewModel;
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
        /// Shows the dialog modally; the result is the one of the button that closed it.
        /// </summary>
        bool? ShowConfirmationDialog(ConfirmationDialogViewModel viewModel, Dranetia.Serenity.Interfaces.Custom.ISerWindow owner = null);

        /// <summary>
        /// The path of the file chosen, or null when the dialog was cancelled.
        /// </summary>
        string ShowOpenFileDialog(string title, string defaultExtension, string filter, string defaultPath = null);

        /// <summary>
        /// The paths of the files chosen, empty when the dialog was cancelled.
        /// </summary>
        IEnumerable<string> ShowOpenFilesDialog(string title, string defaultExtension, string filter, string defaultPath = null);

        /// <summary>
        /// Creates a window of type T with the view model and owner given and shows it.
        /// </summary>
        T ShowWindow<T>(string windowPositionSettingKey = null, CommonViewModelBase viewModel = null, ApplicationSettingsBase appSettings = null, Window owner = null) where T : Window;

        /// <summary>
        /// The folder chosen, or null when the dialog was cancelled.
        /// </summary>
        string ShowSelectFolderDialog(string initialDirectory);

        /// <summary>
        /// Creates a window of type T with the data context and owner given.
        /// </summary>
        T CreateWindow<T>(CommonViewModelBase viewModel = null, Window owner = null) where T : Window;

        void CloseWindow(Window window);
    }
}
