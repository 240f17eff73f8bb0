// Stand-in for Esri.ArcGISRuntime.UI.Controls.MapView: keeps a viewpoint (centre and map units per pixel) and converts between screen and map; it draws nothing.
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Mapping;

namespace Esri.ArcGISRuntime.UI.Controls
{
    public class MapView : Control
    {
        /// <summary>
        /// Degrees per pixel at scale 1: 0.0254 m per inch over 96 pixels per inch, over the metres in a degree.
        /// </summary>
        private const double DEGREES_PER_PIXEL_AT_SCALE_1 = 0.0254 / 96 / 111319.49;

        public Map Map { get; set; }

        public bool IsAttributionTextVisible { get; set; } = true;

        /// <summary>
        /// Null until a viewpoint is set.
        /// </summary>
        public MapPoint ViewpointCenter { get; private set; }

        /// <summary>
        /// Map units per screen pixel.
        /// </summary>
        public double UnitsPerPixel { get; private set; }

        public Task<bool> SetViewpointCenterAsync(MapPoint center, double scale)
        {
            ViewpointCenter = center;
            UnitsPerPixel = scale * DEGREES_PER_PIXEL_AT_SCALE_1;
            return Task.FromResult(true);
        }

        /// <summary>
        /// Fits the geometry's extent inside the view, leaving padding pixels on every side; a
        /// geometry without size keeps the current resolution.
        /// </summary>
        public Task<bool> SetViewpointGeometryAsync(Geometry.Geometry geometry, double padding)
        {
            var extent = geometry.Extent;
            var width = Math.Max(RenderSize.Width - 2 * padding, 1);
            var height = Math.Max(RenderSize.Height - 2 * padding, 1);
            var unitsPerPixel = Math.Max(extent.Width / width, extent.Height / height);

            ViewpointCenter = extent.GetCenter();
            if (unitsPerPixel > 0)
            {
                UnitsPerPixel = unitsPerPixel;
            }
            else if (UnitsPerPixel <= 0)
            {
                UnitsPerPixel = DEGREES_PER_PIXEL_AT_SCALE_1;
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// Returns null while there is no viewpoint.
        /// </summary>
        public MapPoint ScreenToLocation(Point screenPoint)
        {
            if (ViewpointCenter == null)
            {
                return null;
            }

            return new MapPoint(
                ViewpointCenter.X + (screenPoint.X - RenderSize.Width / 2) * UnitsPerPixel,
                ViewpointCenter.Y - (screenPoint.Y - RenderSize.Height / 2) * UnitsPerPixel,
                ViewpointCenter.SpatialReference);
        }

        public Point LocationToScreen(MapPoint location)
        {
            if (ViewpointCenter == null || UnitsPerPixel <= 0)
            {
                return new Point(double.NaN, double.NaN);
            }

            return new Point(
                (location.X - ViewpointCenter.X) / UnitsPerPixel + RenderSize.Width / 2,
                (ViewpointCenter.Y - location.Y) / UnitsPerPixel + RenderSize.Height / 2);
        }

        /// <summary>
        /// Moves the map content by the given pixels, so the centre moves the other way.
        /// </summary>
        internal void PanBy(double deltaX, double deltaY)
        {
            if (ViewpointCenter == null)
            {
                return;
            }

            ViewpointCenter = new MapPoint(ViewpointCenter.X - deltaX * UnitsPerPixel,
                ViewpointCenter.Y + deltaY * UnitsPerPixel, ViewpointCenter.SpatialReference);
        }

        /// <summary>
        /// Zooms by factor (above 1 zooms in) keeping the map location under the screen point in place.
        /// </summary>
        internal void ZoomBy(double factor, Point screenPoint)
        {
            var location = ScreenToLocation(screenPoint);
            if (location == null || factor <= 0)
            {
                return;
            }

            UnitsPerPixel /= factor;
            ViewpointCenter = new MapPoint(
                location.X - (screenPoint.X - RenderSize.Width / 2) * UnitsPerPixel,
                location.Y + (screenPoint.Y - RenderSize.Height / 2) * UnitsPerPixel,
                location.SpatialReference);
        }
    }
}
