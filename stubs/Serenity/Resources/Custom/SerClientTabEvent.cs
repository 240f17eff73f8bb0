// Stand-in for the video management server's client SDK (Dranetia.Serenity): the event a workstation posts when a tab is added, changed or removed.
using System;

namespace Dranetia.Serenity.Resources.Custom
{
    public class SerClientTabEvent : SerNewEvent
    {
        public SerClientTabEvent(string tabName, string situationType, string workstationId, string userName, DateTime time)
        {
            SituationType = situationType;
            SourceDeviceID = workstationId;
            SourceUserName = userName;
            Time = time;
            Properties["tab_name"] = tabName;
        }
    }
}
