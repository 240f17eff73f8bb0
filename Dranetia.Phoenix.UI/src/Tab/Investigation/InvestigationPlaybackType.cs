/*
 * Four ways investigation playback can proceed: through, skip, bookmark or lock.
 */
namespace Dranetia.Phoenix.UI.Tab.Investigation
{
    public enum InvestigationPlaybackType
    {
        PlaybackThrough,
        PlaybackSkip,
        PlaybackBookmark,
        PlaybackLock,
    }
}
