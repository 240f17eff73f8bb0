// Stand-in for Esri.ArcGISRuntime.Geometry.Geometry: base of points and envelopes.
namespace Esri.ArcGISRuntime.Geometry
{
    public abstract class Geometry
    {
        protected Geometry(SpatialReference spatialReference)
        {
            SpatialReference = spatialReference;
        }

        public SpatialReference SpatialReference { get; }

        public abstract Envelope Extent { get; }
    }
}
