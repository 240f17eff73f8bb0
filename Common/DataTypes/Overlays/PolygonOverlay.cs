using System.Windows;
using System.Windows.Media;

namespace Dranetia.Phoenix.DataTypes.Overlays
{
    public class PolygonOverlay : OverlayDrawing
    {
        public PolygonOverlay(string overlayId) : base(overlayId)
        {
        }

        /// <summary>
        /// Vertices in order. The array reference is stored as given and may be null.
        /// </summary>
        public Point[] NormalizedPoints { get; set; }

        public Color BorderColor { get; set; }

        public Color FillColor { get; set; }
    }
}
