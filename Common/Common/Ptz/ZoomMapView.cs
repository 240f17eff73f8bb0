using System.Windows.Controls;

namespace Dranetia.Phoenix.Common.Ptz
{
    /// <summary>
    /// Shows a zoom map view model's picture-in-picture.
    /// </summary>
    public class ZoomMapView : UserControl
    {
    }
}
