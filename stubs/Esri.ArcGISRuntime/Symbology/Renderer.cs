// Stand-in for Esri.ArcGISRuntime.Symbology.Renderer.
namespace Esri.ArcGISRuntime.Symbology
{
    public abstract class Renderer
    {
        public string RotationExpression { get; set; }
        public RotationType RotationType { get; set; }
    }
}
