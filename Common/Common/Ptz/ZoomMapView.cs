using System.Windows.Controls;

namespace Dranetia.Phoenix.Common.Ptz
{
    /// <summary>
    /// Shows a zoom map view model's picture-in-picture.
    /// </summary>
    public partial class ZoomMapView : UserControl
    {
        public ZoomMapView()
        {
            InitializeComponent();
        }
    }
}
