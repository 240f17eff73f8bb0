/*
 * Lists the states and failures of a streamed export, from loading through streaming to ended or
 * cancelled.
 */
namespace Dranetia.Phoenix.UI.Exports.Messages
{
    public enum StreamExportStatusValues
    {
        ExportDataUnretrievable,
        /// <summary>
        /// An alias equal to ExportDataUnretrievable, which is 0. Code cannot tell the two names
        /// apart.
        /// </summary>
        ExportFailedDataUnretrievable = ExportDataUnretrievable,
        ExportTempStorageFull,
        ExportNotFound,
        ExportLoading,
        ExportPreparing,
        ExportStreaming,
        ExportFailedPlayerInUse,
        ExportFailedPlayerUnavailable,
        ExportFailedToLoad,
        ExportFailedToPrepare,
        ExportStreamEnded,
        ExportCancelled
    }
}
