// Stand-in for the video management server's client SDK (Dranetia.Serenity): the acknowledgement a workstation posts for pushed views.
using System;
using Dranetia.Serenity.Utils;
using Newtonsoft.Json;

namespace Dranetia.Serenity.Resources.Custom
{
    public class SerNewClientPushAckEvent : SerNewEvent
    {
        public SerNewClientPushAckEvent(SerLaunchReply reply, string workstationId, string userName, Guid requestId, DateTime time, string clientId)
        {
            SituationType = SerEventExtensions.CLIENT_PUSH_ACK_SITUATION;
            SourceDeviceID = workstationId;
            SourceUserName = userName;
            Time = time;
            Properties["request_id"] = requestId.ToString();
            Properties["client_id"] = clientId;
            Properties["data"] = JsonConvert.SerializeObject(reply);
        }
    }
}
