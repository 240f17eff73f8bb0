using Esri.ArcGISRuntime.UI.Controls;

namespace Dranetia.Phoenix.Maps.Esri
{
    public class EsriMapView : MapView
    {
        /// <summary>
        /// Removing the attribution text keeps it from blocking cameras on the map.
        /// </summary>
        public EsriMapView()
        {
            // We dont need the text and it blocks out cameras.
            IsAttributionTextVisible = false;
        }
    }
}
