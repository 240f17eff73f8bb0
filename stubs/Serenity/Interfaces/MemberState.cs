// Stand-in for the video management server's client SDK (Dranetia.Serenity): the state of a member system.
namespace Dranetia.Serenity.Interfaces
{
    public enum MemberState
    {
        OK,
        WARNING,
        ERROR
    }
}
