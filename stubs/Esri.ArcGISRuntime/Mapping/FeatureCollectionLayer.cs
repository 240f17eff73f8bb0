// Stand-in for Esri.ArcGISRuntime.Mapping.FeatureCollectionLayer: one feature layer per table.
using System.Collections.Generic;
using System.Linq;
using Esri.ArcGISRuntime.Data;

namespace Esri.ArcGISRuntime.Mapping
{
    public class FeatureCollectionLayer : Layer
    {
        public FeatureCollectionLayer(FeatureCollection featureCollection)
        {
            FeatureCollection = featureCollection;
            Layers = featureCollection.Tables.Select(t => new FeatureLayer(t)).ToList();
        }

        public FeatureCollection FeatureCollection { get; }
        public IReadOnlyList<FeatureLayer> Layers { get; }
    }
}
