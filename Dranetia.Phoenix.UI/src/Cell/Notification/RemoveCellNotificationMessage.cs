/*
 * MVVM Light message carrying notification text and a cell id, both required by its only
 * constructor and settable afterwards.
 */
using GalaSoft.MvvmLight.Messaging;
using System;

namespace Dranetia.Phoenix.UI.Cell.Notification
{
    public class RemoveCellNotificationMessage : MessageBase
    {
        public string NotificationText { get; set; }
        public Guid CellId { get; set; }

        public RemoveCellNotificationMessage(string notificationText, Guid cellId)
        {
            this.NotificationText = notificationText;
            this.CellId = cellId;
        }
    }
}
