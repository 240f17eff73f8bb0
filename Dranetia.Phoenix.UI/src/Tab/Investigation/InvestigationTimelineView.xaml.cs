/*
 * Code-behind for the timeline view; the constructor only loads its XAML-defined content through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Tab.Investigation
{
    /// <summary>
    /// Interaction logic for InvestigationTimelineView.xaml
    /// </summary>
    public partial class InvestigationTimelineView : UserControl
    {
        public InvestigationTimelineView()
        {
            InitializeComponent();
        }
    }
}
