/*
 * A messenger message carrying an ExportClipModel and the time the message was created. Both
 * properties stay publicly settable after construction.
 */
using System;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.UI.Cell.Models;

namespace Dranetia.Phoenix.UI.Exports.Messages
{
    public class UpdateExportClipSerDataMessage : MessageBase
    {
        public UpdateExportClipSerDataMessage(ExportClipModel exportClip)
        {
            ExportClip = exportClip;
            // Taken in UTC at construction, so it records creation time, not delivery time.
            Timestamp = DateTime.UtcNow;
        }

        public ExportClipModel ExportClip { get; set; }

        public DateTime Timestamp { get; set; }
    }
}
