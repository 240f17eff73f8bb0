// Stand-in for Esri.ArcGISRuntime.Geometry.GeometryEngine: extents and projection between equal references only.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Esri.ArcGISRuntime.Geometry
{
    public static class GeometryEngine
    {
        /// <summary>
        /// A null geometry gives null; a geometry without a reference takes the target's.
        /// </summary>
        public static Geometry Project(Geometry geometry, SpatialReference outputSpatialReference)
        {
            if (geometry == null)
            {
                return null;
            }

            if (geometry.SpatialReference != null && !geometry.SpatialReference.Equals(outputSpatialReference))
            {
                throw new NotSupportedException($"Projection from {geometry.SpatialReference.Wkid} to {outputSpatialReference?.Wkid}");
            }

            switch (geometry)
            {
                case MapPoint point:
                    return new MapPoint(point.X, point.Y, outputSpatialReference);
                case Envelope envelope:
                    return new Envelope(envelope.XMin, envelope.YMin, envelope.XMax, envelope.YMax, outputSpatialReference);
                default:
                    throw new NotSupportedException(geometry.GetType().Name);
            }
        }

        public static Envelope CombineExtents(IEnumerable<Geometry> geometries)
        {
            var extents = geometries.Where(g => g != null).Select(g => g.Extent).ToList();
            if (!extents.Any())
            {
                throw new ArgumentException("No geometries to combine", nameof(geometries));
            }

            return new Envelope(extents.Min(e => e.XMin), extents.Min(e => e.YMin), extents.Max(e => e.XMax),
                extents.Max(e => e.YMax), extents[0].SpatialReference);
        }
    }
}
