// Stand-in for the video management server's client SDK (Dranetia.Serenity): an event that pushes data (views, tab updates) to other workstations.
using System;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Utils;
using Newtonsoft.Json;

namespace Dranetia.Serenity.Resources.Custom
{
    public class SerNewClientPushEvent : SerNewEvent
    {
        public SerNewClientPushEvent(object payloadData, DataType payloadType, string workstationId, string userName, Guid requestId, DateTime time)
        {
            SituationType = SerEventExtensions.CLIENT_PUSH_SITUATION;
            SourceDeviceID = workstationId;
            SourceUserName = userName;
            Time = time;
            Properties["request_id"] = requestId.ToString();
            Properties["data_type"] = payloadType.ToString();
            Properties["data"] = payloadData as string ?? JsonConvert.SerializeObject(payloadData);
        }
    }
}
