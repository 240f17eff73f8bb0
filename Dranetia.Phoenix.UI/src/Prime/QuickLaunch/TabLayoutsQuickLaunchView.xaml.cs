/*
 * Code-behind for the tab layouts quick launch view; it only loads the content defined in its
 * XAML.
 */
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Prime.QuickLaunch
{
    /// <summary>
    /// Interaction logic for TabLayoutsQuickLaunchView.xaml
    /// </summary>
    public partial class TabLayoutsQuickLaunchView : UserControl
    {
        public TabLayoutsQuickLaunchView()
        {
            InitializeComponent();
        }
    }
}
