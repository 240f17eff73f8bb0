using System.Windows;

namespace Dranetia.Phoenix.Interfaces.Ptz
{
    /// <summary>
    /// A box drawn on a video to zoom into, and the size of the canvas it was drawn on.
    /// </summary>
    public class ZoomToBoxData
    {
        public Rect Box { get; set; }

        public Size CanvasSize { get; set; }
    }
}
