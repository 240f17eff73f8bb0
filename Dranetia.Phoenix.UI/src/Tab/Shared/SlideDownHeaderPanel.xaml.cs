using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Tab.Shared
{
    /// <summary>
    /// The panel at the top of a tab view that holds the tab's header bar while the tab is in full screen mode.
    /// </summary>
    public partial class SlideDownHeaderPanel : UserControl
    {
        public SlideDownHeaderPanel()
        {
            InitializeComponent();
        }
    }
}
