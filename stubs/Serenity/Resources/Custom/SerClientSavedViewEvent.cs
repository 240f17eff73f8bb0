// Stand-in for the video management server's client SDK (Dranetia.Serenity): the event a workstation posts when it sends, receives or accepts a saved view.
using System;

namespace Dranetia.Serenity.Resources.Custom
{
    public class SerClientSavedViewEvent : SerNewEvent
    {
        public SerClientSavedViewEvent(string savedViewName, string savedViewType, bool forceAcceptance, string situationType, string workstationId, string userName,
            DateTime time)
        {
            SituationType = situationType;
            SourceDeviceID = workstationId;
            SourceUserName = userName;
            Time = time;
            Properties["saved_view_name"] = savedViewName;
            Properties["saved_view_type"] = savedViewType;
            Properties["force_acceptance"] = forceAcceptance;
        }
    }
}
