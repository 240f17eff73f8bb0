// Stand-in for the video management server's client SDK (Dranetia.Serenity): the event a workstation posts when it snoozes an alarm.
using System;

namespace Dranetia.Serenity.Resources.Custom
{
    public class SerClientSnoozeEvent : SerNewEvent
    {
        public const string SITUATION_TYPE = "client/snooze";

        public SerClientSnoozeEvent(string eventId, string eventSituationType, DateTime eventTime, int durationInSeconds, string workstationId, string userName, DateTime time)
        {
            SituationType = SITUATION_TYPE;
            SourceDeviceID = workstationId;
            SourceUserName = userName;
            Time = time;
            Properties["event_id"] = eventId;
            Properties["event_situation_type"] = eventSituationType;
            Properties["event_time"] = eventTime.ToUniversalTime().ToString("o");
            Properties["duration"] = durationInSeconds;
        }
    }
}
