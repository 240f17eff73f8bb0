// Stand-in for Esri.ArcGISRuntime.Mapping.Layer.
namespace Esri.ArcGISRuntime.Mapping
{
    public abstract class Layer
    {
        public string Name { get; set; }
        public bool IsVisible { get; set; } = true;
    }
}
