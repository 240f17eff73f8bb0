// Stand-in for the video management server's client SDK (Dranetia.Serenity): whether an alarm input is active.
namespace Dranetia.Phoenix.Common.Model
{
    public enum AlarmState
    {
        Inactive,
        Active
    }
}
