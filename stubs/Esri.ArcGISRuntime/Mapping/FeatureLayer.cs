// Stand-in for Esri.ArcGISRuntime.Mapping.FeatureLayer: a table with its labels.
using System.Collections.Generic;
using Esri.ArcGISRuntime.Data;

namespace Esri.ArcGISRuntime.Mapping
{
    public class FeatureLayer : Layer
    {
        public FeatureLayer(FeatureCollectionTable featureTable)
        {
            FeatureTable = featureTable;
        }

        public FeatureCollectionTable FeatureTable { get; }
        public IList<LabelDefinition> LabelDefinitions { get; } = new List<LabelDefinition>();
        public bool LabelsEnabled { get; set; }
    }
}
