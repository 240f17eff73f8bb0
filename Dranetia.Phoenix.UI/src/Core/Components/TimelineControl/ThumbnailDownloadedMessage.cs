/*
 * Message carrying newly downloaded snapshots, sent by ClipThumbnailManager with a data source id
 * as token.
 */
using System.Collections.Generic;
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Core.Components.TimelineControl
{
    public class ThumbnailDownloadedMessage : MessageBase
    {
        public List<SnapshotModel> Snapshots { get; set; }
    }
}
