// Stand-in for the video engine's window background (the surface the video windows are drawn over): a plain replacement that lets the client's code run.
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Tucson.Controls
{
    /// <summary>
    /// The background behind a tab's cells through which the video underlay shows. The renderer is a stand-in, so it is
    /// an empty canvas.
    /// </summary>
    public class VideoWindowBackground : Canvas
    {
    }
}
