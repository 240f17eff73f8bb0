// Stand-in for the video management server's client SDK (Dranetia.Serenity): why an export stream is unavailable.
namespace Dranetia.Serenity.Resources
{
    public enum ExportStreamStatusReason
    {
        DATA_UNRETRIEVABLE
    }
}
