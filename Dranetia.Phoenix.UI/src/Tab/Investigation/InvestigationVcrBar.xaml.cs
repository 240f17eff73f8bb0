/*
 * Code-behind for the VCR bar control; construction only loads its XAML-defined content via
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Tab.Investigation
{
    /// <summary>
    /// Interaction logic for InvestigationVcrBar.xaml
    /// </summary>
    public partial class InvestigationVcrBar : UserControl
    {
        public InvestigationVcrBar()
        {
            InitializeComponent();
        }
    }
}
