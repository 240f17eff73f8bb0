using System.Windows.Controls.Primitives;

namespace Dranetia.Phoenix.Common.Components.Buttons
{
    /// <summary>
    /// An image toggle button that opens its context menu as a drop-down while checked.
    /// </summary>
    public class ImageDropDownButton : ToggleButton
    {
        protected override void OnClick()
        {
            base.OnClick();
            if (ContextMenu != null)
            {
                ContextMenu.PlacementTarget = this;
                ContextMenu.IsOpen = IsChecked == true;
            }
        }
    }
}
