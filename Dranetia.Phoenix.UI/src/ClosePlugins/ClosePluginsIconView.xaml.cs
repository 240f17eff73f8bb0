/*
 * Unchecks the close-plugins popup toggle whenever the control is hidden, so the popup is closed
 * the next time the control appears.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.ClosePlugins
{
    /// <summary>
    /// Interaction logic for ClosePluginsIconView.xaml
    /// </summary>
    public partial class ClosePluginsIconView : UserControl
    {
        public ClosePluginsIconView()
        {
            InitializeComponent();
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!IsVisible)
            {
                closePluginsPopupButton.IsChecked = false;
            }
        }
    }
}
