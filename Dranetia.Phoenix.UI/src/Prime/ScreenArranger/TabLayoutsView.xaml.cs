using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Prime.ScreenArranger
{
    /// <summary>
    /// Interaction logic for TabLayoutsView.xaml
    /// </summary>
    public partial class TabLayoutsView : UserControl
    {
        /// <summary>
        /// The list inside is named tabLayoutsListBox and has no bindings set here.
        /// </summary>
        public TabLayoutsView()
        {
            this.InitializeComponent();
        }
    }
}
