/*
 * Code-behind for a user control. Its only logic sets userMenuButton back to unchecked when the
 * user menu closes, so the toggle follows the menu.
 */
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.UI.Prime.User
{
    /// <summary>
    /// Interaction logic for UserView.xaml
    /// </summary>
    public partial class UserView : UserControl
    {
        #region Constructor
        public UserView()
        {
            InitializeComponent();
        }
        #endregion

        private void UserMenuClosed(object sender, RoutedEventArgs e)
        {
            userMenuButton.IsChecked = false;
        }
    }
}
