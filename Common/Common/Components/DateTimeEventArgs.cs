using System;

namespace Dranetia.Phoenix.Common.Components
{
    /// <summary>
    /// Event data carrying a chosen time.
    /// </summary>
    public class DateTimeEventArgs : EventArgs
    {
        public DateTimeEventArgs(DateTime dateTime)
        {
            DateTime = dateTime;
        }

        public DateTime DateTime { get; }
    }
}
