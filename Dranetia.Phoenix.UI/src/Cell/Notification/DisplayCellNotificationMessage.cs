/*
 * MVVM Light message carrying notification text to display and a cell id, which the one-argument
 * constructor leaves at its default.
 */
using GalaSoft.MvvmLight.Messaging;
using System;

namespace Dranetia.Phoenix.UI.Cell.Notification
{
    public class DisplayCellNotificationMessage : MessageBase
    {
        public string NotificationText { get; set; }
        public Guid CellId { get; set; }

        public DisplayCellNotificationMessage(string notificationText)
        {
            this.NotificationText = notificationText;
        }

        public DisplayCellNotificationMessage(string notificationText, Guid cellId)
        {
            this.NotificationText = notificationText;
            this.CellId = cellId;
        }
    }
}
