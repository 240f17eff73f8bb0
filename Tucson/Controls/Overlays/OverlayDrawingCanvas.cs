// Stand-in for the video engine's overlay drawing surface: a plain canvas that lets the client's code run.
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Tucson.Controls.Overlays
{
    /// <summary>
    /// The canvas a cell's overlay shapes are drawn on, above the video.
    /// </summary>
    public class OverlayDrawingCanvas : Canvas
    {
    }
}
