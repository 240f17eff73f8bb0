/*
 * A messenger message with no payload. Its type alone is the signal to recipients.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Exports.Messages
{
    public class RefreshExportArchiveListMessage : MessageBase
    {
        public RefreshExportArchiveListMessage()
        {
        }
    }
}
