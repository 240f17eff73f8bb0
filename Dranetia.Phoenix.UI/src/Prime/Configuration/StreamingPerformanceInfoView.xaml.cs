/*
 * Code-behind for the streaming performance information view; it only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Prime.Configuration
{
    public partial class StreamingPerformanceInfoView : UserControl
    {
        public StreamingPerformanceInfoView()
        {
            InitializeComponent();
        }
    }
}
