/*
 * Gives the result of a cache lookup: miss is 0, hit is 1 and partial hit is 2.
 */
namespace Dranetia.Phoenix.UI.Playback.Clips
{
    public enum CacheHitStatus
    {
        Miss = 0,
        Hit = 1,
        PartialHit = 2,
    }
}
