/*
 * Which part of an export clip an edit changes: its start, its end, or a move.
 */
namespace Dranetia.Phoenix.UI.Tab.Investigation
{
    public enum ExportClipEditType
    {
        START,
        END,
        MOVE
    }
}
