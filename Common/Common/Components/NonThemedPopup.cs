using System.Windows.Controls.Primitives;

namespace Dranetia.Phoenix.Common.Components
{
    /// <summary>
    /// A popup that draws only its content: transparent, so the content (e.g. a DialogFrame) gives
    /// its own look instead of the theme's.
    /// </summary>
    public class NonThemedPopup : Popup
    {
        public NonThemedPopup()
        {
            AllowsTransparency = true;
        }
    }
}
