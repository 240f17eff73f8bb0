// Stand-in for Esri.ArcGISRuntime.Geometry.GeometryType.
namespace Esri.ArcGISRuntime.Geometry
{
    /// <summary>
    /// Fewer members than the real GeometryType, which also has Polyline, Polygon and Multipoint.
    /// </summary>
    public enum GeometryType
    {
        Unknown,
        Point,
        Envelope
    }
}
