using System.Windows.Controls.Primitives;

namespace Dranetia.Phoenix.Common.Components.Buttons
{
    /// <summary>
    /// A toggle button drawn as an image that changes when the mouse is over it.
    /// </summary>
    public class HoverImageToggleButton : ToggleButton
    {
    }
}
