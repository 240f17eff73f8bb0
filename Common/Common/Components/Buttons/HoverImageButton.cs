using System.Windows.Controls;

namespace Dranetia.Phoenix.Common.Components.Buttons
{
    /// <summary>
    /// A button drawn as an image that changes when the mouse is over it.
    /// </summary>
    public class HoverImageButton : Button
    {
    }
}
