/*
 * Enumerates icon target states; the zero value, and so the default, is Online, not Unknown.
 */
namespace Dranetia.Phoenix.Maps.Icons
{
    public enum IconTargetState
    {
        Online,
        Offline,
        PtzLocked,
        Alert,
        Open,
        Closed,
        Faulted,
        Forced,
        Locked,
        Unlocked,
        Propped,
        Unknown
    }
}
