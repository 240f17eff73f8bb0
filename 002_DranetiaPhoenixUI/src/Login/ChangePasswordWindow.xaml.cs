using System.Windows;
using Dranetia.Phoenix.Common.Dialogs;

namespace Dranetia.Phoenix.UI.Login
{
    /// <summary>
    /// Has no logic of its own; the OK button hands the three password boxes to the view model's command.
    /// </summary>
    public partial class ChangePasswordWindow : HighVisibilityDialog
    {
        public ChangePasswordWindow()
        {
            InitializeComponent();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ChangePasswordWindowViewModel)?.ChangePasswordCommand.Execute(new object[] { oldPasswordBox, newPasswordBox, confirmPasswordBox });
        }
    }
}
