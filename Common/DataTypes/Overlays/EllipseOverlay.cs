using System.Windows;
using System.Windows.Media;

namespace Dranetia.Phoenix.DataTypes.Overlays
{
    public class EllipseOverlay : OverlayDrawing
    {
        public EllipseOverlay(string overlayId) : base(overlayId)
        {
        }

        /// <summary>
        /// The two corners of the box the ellipse fills.
        /// </summary>
        public Point UpperLeft { get; set; }

        public Point BottomRight { get; set; }

        public Color BorderColor { get; set; }

        public Color FillColor { get; set; }
    }
}
