using System.Windows.Input;

namespace Dranetia.Phoenix.UI.Cell.Maps.DragDrop
{
    /// <summary>
    /// The cursor shown while cameras are dragged from a map: one camera or several.
    /// </summary>
    public static class DragCursor
    {
        public static Cursor GetDragCursor(int count)
        {
            return count > 1 ? Cursors.ScrollAll : Cursors.Hand;
        }
    }
}
