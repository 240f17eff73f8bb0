/*
 * Code-behind for a WPF user control whose constructor only loads its XAML-defined layout.
 */
using System.Windows.Controls;
using Dranetia.Phoenix.Common.Extensions;

namespace Dranetia.Phoenix.UI.Prime.MapList
{
    public partial class MapListView : UserControl
    {
        public MapListView()
        {
            InitializeComponent();
        }
    }
}
