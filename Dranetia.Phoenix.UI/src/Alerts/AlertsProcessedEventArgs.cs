/*
 * Tells AlertsProcessed handlers whether snooze state changed (default false); AlertsViewModel
 * refreshes its expanded view only when true.
 */
using System;

namespace Dranetia.Phoenix.UI.Alerts
{
    public class AlertsProcessedEventArgs : EventArgs
    {
        public bool WasAlertSnoozeChanged { get; private set; }

        public AlertsProcessedEventArgs( bool wasAlertSnoozeChanged = false )
        {
            WasAlertSnoozeChanged = wasAlertSnoozeChanged;
        }
    }
}
