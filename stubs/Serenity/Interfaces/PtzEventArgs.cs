// Stand-in for the video management server's client SDK (Dranetia.Serenity): when a PTZ movement started or stopped.
using System;

namespace Dranetia.Serenity.Interfaces
{
    public class PtzEventArgs : EventArgs
    {
        public PtzEventArgs(DateTime eventTime)
        {
            EventTime = eventTime;
        }

        public DateTime EventTime { get; }
    }
}
