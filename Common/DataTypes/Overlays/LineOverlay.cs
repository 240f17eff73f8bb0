using System.Windows;
using System.Windows.Media;

namespace Dranetia.Phoenix.DataTypes.Overlays
{
    public class LineOverlay : OverlayDrawing
    {
        public LineOverlay(string overlayId) : base(overlayId)
        {
        }

        /// <summary>
        /// A line from StartPoint to EndPoint in LineColor, with no fill.
        /// </summary>
        public Point StartPoint { get; set; }

        public Point EndPoint { get; set; }

        public Color LineColor { get; set; }
    }
}
