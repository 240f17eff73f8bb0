// Stand-in for Esri.ArcGISRuntime.Geometry.SpatialReference: a well-known id.
namespace Esri.ArcGISRuntime.Geometry
{
    public class SpatialReference
    {
        public SpatialReference(int wkid)
        {
            Wkid = wkid;
        }

        public int Wkid { get; }

        public override bool Equals(object obj) => obj is SpatialReference other && other.Wkid == Wkid;

        public override int GetHashCode() => Wkid;
    }
}
