// Stand-in for Esri.ArcGISRuntime.Data.FeatureCollection.
using System.Collections.Generic;
using System.Linq;

namespace Esri.ArcGISRuntime.Data
{
    public class FeatureCollection
    {
        public FeatureCollection(IEnumerable<FeatureCollectionTable> tables)
        {
            Tables = tables.ToList();
        }

        public IList<FeatureCollectionTable> Tables { get; }
    }
}
