/*
 * Sends cell notifications and crop-bounds messages through the MVVM Light Messenger. It
 * remembers, per cell id, that a notification was shown so a later dismissal sends exactly one
 * remove message. Crop updates call DismissNotification after every success, but a message goes
 * out only when an entry exists. Logging off forgets all entries.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Interfaces;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Cell.Notification;
using Dranetia.Phoenix.UI.ViewModel;

using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Digital {

    public class DigitalZoomNotificationManager : SeManagerBase {

        /// <summary>
        /// One entry per cell id; when several notifications are sent to a cell, only the first
        /// text is kept.
        /// </summary>
        private readonly Dictionary<Guid, string> _notificationsByCellId = new Dictionary<Guid, string>();

        public DigitalZoomNotificationManager(ISecurityManager securityManager)
            : base(securityManager, null) {
        }

        public void SendNotification(string notificationText, Guid cellId) {
            // The display message is sent every time, even if the cell already has an entry.
            Messenger.Send(new DisplayCellNotificationMessage(notificationText, cellId));
            if (!_notificationsByCellId.ContainsKey(cellId)) {
                _notificationsByCellId.Add(cellId, notificationText);
            }
        }

        public void SendPtzBoundsChangedNotification(Guid cellId, Rect cropBounds, double? zoomLevel) {
            Messenger.Send(new DigitalPtzBoundsChangedMessage(cellId, cropBounds, zoomLevel));
        }

        /// <summary>
        /// The remove message carries the caller's text, not the stored one, and the entry is
        /// removed whatever text it held.
        /// </summary>
        public void DismissNotification(string notificationText, Guid cellId) {
            if (_notificationsByCellId.ContainsKey(cellId)) {
                Messenger.Send(new RemoveCellNotificationMessage(notificationText, cellId));
                _notificationsByCellId.Remove(cellId);
            }
        }

        protected override void OnUserLoggedOff(Login.UserLogoffMessage msg) {
            // Entries are cleared before the base logoff handling runs.
            _notificationsByCellId.Clear();
            base.OnUserLoggedOff(msg);
        }

    }

}
