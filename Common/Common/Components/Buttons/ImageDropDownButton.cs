using System.Windows.Controls;

namespace Dranetia.Phoenix.Common.Components.Buttons
{
    /// <summary>
    /// An image button that opens its context menu as a drop-down.
    /// </summary>
    public class ImageDropDownButton : Button
    {
        protected override void OnClick()
        {
            base.OnClick();
            if (ContextMenu != null)
            {
                ContextMenu.PlacementTarget = this;
                ContextMenu.IsOpen = true;
            }
        }
    }
}
