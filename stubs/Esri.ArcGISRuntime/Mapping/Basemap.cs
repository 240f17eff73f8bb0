// Stand-in for Esri.ArcGISRuntime.Mapping.Basemap: names the base layer, draws nothing.
namespace Esri.ArcGISRuntime.Mapping
{
    public class Basemap
    {
        private Basemap(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public static Basemap CreateOpenStreetMap() => new Basemap("OpenStreetMap");
    }
}
