// Stand-in for the video management server's client SDK (Dranetia.Serenity): ExportStatus.
namespace Dranetia.Serenity.Interfaces
{
    public enum ExportStatus
    {
        Exporting,
        Failed,
        Pending
    }
}
