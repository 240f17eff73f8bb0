// Stand-in for Esri.ArcGISRuntime.Symbology.Symbol.
namespace Esri.ArcGISRuntime.Symbology
{
    public abstract class Symbol
    {
    }
}
