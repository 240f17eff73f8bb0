// Stand-in for the video management server's client SDK (Dranetia.Serenity): an event the client posts to a system.
using System;
using System.Collections.Generic;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerNewEvent
    {
        string SituationType { get; set; }
        string SourceDeviceID { get; set; }
        string SourceUserName { get; set; }
        DateTime Time { get; set; }
        IDictionary<string, object> Properties { get; }
    }
}
