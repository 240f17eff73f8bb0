// Stand-in for Esri.ArcGISRuntime.Mapping.Map: a basemap and its operational layers.
using System.Collections.ObjectModel;

namespace Esri.ArcGISRuntime.Mapping
{
    public class Map
    {
        public Map(Basemap basemap)
        {
            Basemap = basemap;
        }

        public Basemap Basemap { get; }

        public Collection<Layer> OperationalLayers { get; } = new Collection<Layer>();
    }
}
