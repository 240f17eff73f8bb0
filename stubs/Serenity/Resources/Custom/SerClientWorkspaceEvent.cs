// Stand-in for the video management server's client SDK (Dranetia.Serenity): the event a workstation posts when a workspace is added, changed or removed.
using System;

namespace Dranetia.Serenity.Resources.Custom
{
    public class SerClientWorkspaceEvent : SerNewEvent
    {
        public SerClientWorkspaceEvent(string workspaceName, string situationType, string workstationId, string userName, DateTime time)
        {
            SituationType = situationType;
            SourceDeviceID = workstationId;
            SourceUserName = userName;
            Time = time;
            Properties["workspace_name"] = workspaceName;
        }
    }
}
