using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Services.ModalDialog;

namespace Dranetia.Phoenix.Common.Windows
{
    /// <summary>
    /// Opens the client's windows and its common dialogs with WPF.
    /// </summary>
    public class CommonGlobalWindowManager : ICommonGlobalWindowManager
    {
        private readonly IModalDialogService _modalDialogService;

        public CommonGlobalWindowManager(IModalDialogService modalDialogService)
        {
            _modalDialogService = modalDialogService;
        }

        public void ShowErrorDialog(ErrorDialogViewModel viewModel)
        {
            var window = new Window
            {
                Title = viewModel.Title,
                Content = new TextBlock { Text = viewModel.Message, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(12) },
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = viewModel.WindowStartupLocation,
                Owner = viewModel.DialogOwner
            };
            if (!double.IsNaN(viewModel.Width))
            {
                window.MaxWidth = viewModel.Width;
            }
            _modalDialogService.ShowModalDialog(window);
        }

        public string ShowOpenFileDialog(string title, string defaultExtension, string filter)
        {
            var dialog = new OpenFileDialog { Title = title, DefaultExt = defaultExtension, Filter = filter, CheckFileExists = false };
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }

        public string ShowSelectFolderDialog(string initialDirectory)
        {
            // Picks a folder through the file dialog: the folder of the file name typed or chosen.
            var dialog = new SaveFileDialog { InitialDirectory = initialDirectory, FileName = "folder", CheckPathExists = true };
            return dialog.ShowDialog() == true ? System.IO.Path.GetDirectoryName(dialog.FileName) : null;
        }

        public T CreateWindow<T>(object dataContext, Window owner) where T : Window, new()
        {
            var window = new T();
            if (dataContext != null)
            {
                window.DataContext = dataContext;
            }
            if (owner != null && owner != window)
            {
                window.Owner = owner;
            }
            return window;
        }

        public void CloseWindow(Window window)
        {
            window?.Close();
        }
    }
}
