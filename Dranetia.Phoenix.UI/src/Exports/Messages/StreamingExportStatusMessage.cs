/*
 * An immutable messenger message pairing an export identifier with a StreamExportStatusValues
 * value. Both are fixed in the constructor and have no setters.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Exports.Messages
{
    public class StreamingExportStatusMessage : MessageBase
    {
        public StreamingExportStatusMessage(string id, StreamExportStatusValues status)
        {
            ExportId = id;
            ExportStatus = status;
        }

        public string ExportId { get; }
        public StreamExportStatusValues ExportStatus { get; }
    }
}
