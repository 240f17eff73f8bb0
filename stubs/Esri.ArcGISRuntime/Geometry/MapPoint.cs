// Stand-in for Esri.ArcGISRuntime.Geometry.MapPoint.
namespace Esri.ArcGISRuntime.Geometry
{
    public class MapPoint : Geometry
    {
        public MapPoint(double x, double y) : this(x, y, null)
        {
        }

        public MapPoint(double x, double y, SpatialReference spatialReference) : base(spatialReference)
        {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }

        public override Envelope Extent => new Envelope(X, Y, X, Y, SpatialReference);
    }
}
