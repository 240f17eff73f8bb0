/*
 * Lists the kinds of playback manager: single cell, sync playback, investigation and retrim.
 */
namespace Dranetia.Phoenix.UI.Playback.Managers
{
    public enum PlaybackManagerType
    {
        SINGLE_CELL = 0,
        SYNC_PLAYBACK = 1,
        INVESTIGATION = 2,
        RETRIM = 3,
    }
}
