using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Prime.QuickLaunch
{
    /// <summary>
    /// Interaction logic for QuickLaunchBar.xaml
    /// </summary>
    public partial class QuickLaunchBar : UserControl
    {
        /// <summary>
        /// Hosts the quick launch groups bound to QuickLaunchBarViewModel.
        /// </summary>
        public QuickLaunchBar()
        {
            InitializeComponent();
        }
    }
}
