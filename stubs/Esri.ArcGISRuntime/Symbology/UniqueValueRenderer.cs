// Stand-in for Esri.ArcGISRuntime.Symbology.UniqueValueRenderer: picks a symbol by a field's value.
using System.Collections.Generic;
using System.Linq;
using Esri.ArcGISRuntime.Data;

namespace Esri.ArcGISRuntime.Symbology
{
    public class UniqueValueRenderer : Renderer
    {
        public IList<string> FieldNames { get; } = new List<string>();
        public IList<UniqueValue> UniqueValues { get; } = new List<UniqueValue>();
        public Symbol DefaultSymbol { get; set; }

        public Symbol GetSymbol(Feature feature)
        {
            var values = FieldNames.Select(feature.GetAttributeValue).ToList();
            var match = UniqueValues.FirstOrDefault(u => u.Values.SequenceEqual(values));
            return match?.Symbol ?? DefaultSymbol;
        }
    }
}
