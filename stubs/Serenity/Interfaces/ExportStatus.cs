// Stand-in for the video management server's client SDK (Dranetia.Serenity): ExportStatus.
namespace Dranetia.Serenity.Interfaces
{
    /// <summary>
    /// How far an export is: waiting its turn, being written, written (ready to download or stream), or failed.
    /// </summary>
    public enum ExportStatus
    {
        Exporting,
        Failed,
        Pending,
        Successful
    }
}
