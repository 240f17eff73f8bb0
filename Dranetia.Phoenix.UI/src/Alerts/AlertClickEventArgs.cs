/*
 * Event data for a click on an alert row, pairing the row's ListBoxItem with the IAlert bound to
 * it.
 */
using System;
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Alerts
{
    public class AlertClickEventArgs : EventArgs
    {
        public ListBoxItem ListBoxItem { get; set; }
        public IAlert Alert { get; set; }

        public bool Equals(AlertClickEventArgs obj)
        {
            var other = obj as AlertClickEventArgs;
            if (other == null) return false;
            // True only when both members refer to the same objects, since neither ListBoxItem nor
            // an interface type overloads !=.
            return other.ListBoxItem != ListBoxItem ? false : other.Alert != Alert ? false : true;
        }
    }
}
