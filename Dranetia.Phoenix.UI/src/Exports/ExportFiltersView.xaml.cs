/*
 * Code-behind for a filter user control that only loads its XAML content.
 */
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Exports
{
    public partial class ExportFiltersView : UserControl
    {
        public ExportFiltersView()
        {
            InitializeComponent();
        }
    }
}
