// Stand-in for the video management server's client SDK (Dranetia.Serenity): how alerts are sorted.
namespace Dranetia.Serenity.Interfaces.Custom
{
    public enum AlertSortType
    {
        Time,
        Severity
    }
}
