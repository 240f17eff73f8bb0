/*
 * Sets where a popup is placed, vertically and horizontally.
 */
namespace Dranetia.Phoenix.UI.Core.Behaviors
{
    public enum PopupVerticalPlacement
    {
        Top,
        Center,
        Bottom
    }

    public enum PopupHorizontalPlacement
    {
        Left,
        Center,
        Right,
        RightAligned,
        LeftAligned
    }
}
