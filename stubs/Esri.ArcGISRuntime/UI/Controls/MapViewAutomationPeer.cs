// Stand-in for Esri.ArcGISRuntime.UI.Controls.MapViewAutomationPeer: programmatic zoom and pan of a map view.
using System.Windows;

namespace Esri.ArcGISRuntime.UI.Controls
{
    public class MapViewAutomationPeer
    {
        private readonly MapView _owner;

        public MapViewAutomationPeer(MapView owner)
        {
            _owner = owner;
        }

        public void Zoom(double factor, Point center)
        {
            _owner.ZoomBy(factor, center);
        }

        public void Pan(double deltaX, double deltaY)
        {
            _owner.PanBy(deltaX, deltaY);
        }
    }
}
