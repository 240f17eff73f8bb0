// Stand-in for the video engine's chroma-key render area: a plain replacement that lets the client's code run.
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Tucson.Controls
{
    /// <summary>
    /// The area of a cell through which the video underlay shows. The renderer is a stand-in, so it is empty.
    /// </summary>
    public class ChromaKeyScreenV2 : Control
    {
    }
}
