// Stand-in for the video management server's client SDK (Dranetia.Serenity): the status of an access point (door).
namespace Dranetia.Phoenix.Common.Model
{
    public enum AccessStatus
    {
        UNKNOWN,
        CLOSED,
        FAULTED,
        FORCED,
        LOCKED,
        OPENED,
        PROPPED,
        UNLOCKED
    }
}
