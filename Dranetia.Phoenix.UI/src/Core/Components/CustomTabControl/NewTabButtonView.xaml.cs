/*
 * Code-behind for a XAML user control; the constructor only loads its markup.
 */
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Core.Components.CustomTabControl {
    public partial class NewTabButtonView : UserControl {
        public NewTabButtonView() {
            InitializeComponent();
        }
    }
}
