// Stand-in for the video management server's client SDK (Dranetia.Serenity): AddExportResultType.
namespace Dranetia.Serenity.Resources
{
    public enum AddExportResultType
    {
        FailedToCreateExport,
        NewExportLocationInvalid,
        SerenityInternalError,
        Success
    }
}
