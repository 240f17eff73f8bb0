/*
 * Code-behind for the export password dialog. It handles the text box's focus and selection, and
 * tells the view model when the password field changes.
 */
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.ExportPlayer.ViewModels;

namespace Dranetia.Phoenix.ExportPlayer.Views
{
    public partial class ExportPasswordWindow : HighVisibilityDialog
    {
        public ExportPasswordWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Selecting all the text means the user's next typing replaces the rejected password.
        /// </summary>
        internal void OnInvalidPasswordEntered()
        {
            passwordTextBox.Focus();
            passwordTextBox.SelectAll();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            passwordTextBox.Focus();
        }

        private void PasswordTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // OK's test reads the password field, so it is re-run as the user types.
            (DataContext as ExportPlayerWindowViewModel)?.VerifyPasswordCommand.RaiseCanExecuteChanged();
        }
    }
}
