/*
 * Code-behind for an access point details panel that marks every double-click inside it as
 * handled, so handlers that skip handled events do not act on it.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace Dranetia.Phoenix.UI.Cell.Maps
{
    /// <summary>
    /// Interaction logic for AccessPointDetailsView.xaml
    /// </summary>
    public partial class AccessPointDetailsView : UserControl
    {
        public AccessPointDetailsView()
        {
            InitializeComponent();
            PreviewMouseDoubleClick += AccessPointDetailsView_PreviewMouseDoubleClick;
        }

        private void AccessPointDetailsView_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
    }
}
