using System.Windows;
using Dranetia.Phoenix.Common.Dialogs;

namespace Dranetia.Phoenix.ExportPlayer.Views
{
    public partial class ExportPasswordWindow : HighVisibilityDialog
    {
        public ExportPasswordWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Selecting the rejected text lets the user type over it straight away.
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
    }
}
