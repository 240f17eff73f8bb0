// Stand-in for the video management server's client SDK (Dranetia.Serenity): ClipType.
namespace Dranetia.Serenity.Interfaces
{
    public enum ClipType
    {
        Alarm,
        All,
        Analytic,
        Event,
        Manual,
        Motion,
        None,
        Normal,
        Timed,
        VixMindEvent,
        FULL = All
    }
}
