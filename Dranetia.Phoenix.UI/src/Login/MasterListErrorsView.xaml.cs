/*
 * Code-behind for a WPF user control that only loads its XAML content.
 */
using Dranetia.Phoenix.UI.Resources;
using System.Windows;
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Login
{
    public partial class MasterListErrorsView : UserControl
    {
        public MasterListErrorsView()
        {
            InitializeComponent();
        }
    }
}
