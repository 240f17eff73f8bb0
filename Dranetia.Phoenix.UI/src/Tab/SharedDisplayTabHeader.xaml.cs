/*
 * Code-behind for the shared display tab header; it only loads the control's XAML-defined content.
 */
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Tab
{
    /// <summary>
    ///     Interaction logic for SharedDisplayTabHeader.xaml
    /// </summary>
    public partial class SharedDisplayTabHeader : UserControl
    {
        public SharedDisplayTabHeader()
        {
            InitializeComponent();
        }
    }
}
