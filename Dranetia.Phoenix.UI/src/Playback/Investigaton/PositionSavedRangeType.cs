/*
 * Gives where a saved position falls: inside the range, or outside it at the start or at the end.
 */
namespace Dranetia.Phoenix.UI.Playback.Investigaton
{
    public enum PositionSavedRangeType
    {
        InRange = 0,
        OutsideStart = 1,
        OutsideEnd = 2,
    }
}
