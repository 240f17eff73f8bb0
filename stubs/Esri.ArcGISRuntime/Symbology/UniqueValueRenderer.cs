// Stand-in for Esri.ArcGISRuntime.Symbology.UniqueValueRenderer: the symbols for a field's values; the stand-in engine draws none.
using System.Collections.Generic;

namespace Esri.ArcGISRuntime.Symbology
{
    public class UniqueValueRenderer : Renderer
    {
        public IList<string> FieldNames { get; } = new List<string>();
        public IList<UniqueValue> UniqueValues { get; } = new List<UniqueValue>();
        public Symbol DefaultSymbol { get; set; }
    }
}
