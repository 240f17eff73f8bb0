// Stand-in for Esri.ArcGISRuntime.Symbology.UniqueValue.
using System.Collections.Generic;

namespace Esri.ArcGISRuntime.Symbology
{
    public class UniqueValue
    {
        public UniqueValue(string description, string label, Symbol symbol, object value)
        {
            Description = description;
            Label = label;
            Symbol = symbol;
            Values = new List<object> { value };
        }

        public string Description { get; }
        public string Label { get; }
        public Symbol Symbol { get; }
        public IList<object> Values { get; }
    }
}
