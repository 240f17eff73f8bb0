// Stand-in for the video management server's client SDK (Dranetia.Serenity): the kind of an alarm input.
namespace Dranetia.Phoenix.Common.Model
{
    public enum AlarmInputType
    {
        General,
        Fire
    }
}
