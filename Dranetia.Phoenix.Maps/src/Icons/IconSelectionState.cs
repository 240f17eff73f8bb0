/*
 * The two display states of an icon: unselected or selected.
 */
namespace Dranetia.Phoenix.Maps.Icons
{
    public enum IconSelectionState
    {
        Unselected,
        Selected
    }
}
