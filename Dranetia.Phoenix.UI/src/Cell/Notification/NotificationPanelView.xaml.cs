/*
 * Code-behind whose constructor only loads the view's XAML.
 */
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Cell.Notification
{
    /// <summary>
    /// Interaction logic for NotificationPanelView.xaml
    /// </summary>
    public partial class NotificationPanelView : UserControl
    {
        public NotificationPanelView()
        {
            InitializeComponent();
        }
    }
}
