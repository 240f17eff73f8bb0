// Stand-in for the video management server's client SDK (Dranetia.Serenity): how far an export stream is prepared.
namespace Dranetia.Serenity.Resources
{
    public enum ExportStreamStatus
    {
        NOT_PREPARED,
        PREPARING,
        READY,
        UNAVAILABLE
    }
}
