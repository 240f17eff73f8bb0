// Stand-in for Esri.ArcGISRuntime.Geometry.Envelope.
namespace Esri.ArcGISRuntime.Geometry
{
    public class Envelope : Geometry
    {
        public Envelope(double xMin, double yMin, double xMax, double yMax, SpatialReference spatialReference) : base(spatialReference)
        {
            XMin = xMin;
            YMin = yMin;
            XMax = xMax;
            YMax = yMax;
        }

        public double XMin { get; }
        public double YMin { get; }
        public double XMax { get; }
        public double YMax { get; }
        public double Width => XMax - XMin;
        public double Height => YMax - YMin;
        public MapPoint GetCenter() => new MapPoint((XMin + XMax) / 2, (YMin + YMax) / 2, SpatialReference);

        public override Envelope Extent => this;
    }
}
