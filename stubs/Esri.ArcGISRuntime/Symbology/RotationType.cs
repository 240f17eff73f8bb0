// Stand-in for Esri.ArcGISRuntime.Symbology.RotationType.
namespace Esri.ArcGISRuntime.Symbology
{
    public enum RotationType
    {
        Arithmetic,
        Geographic
    }
}
