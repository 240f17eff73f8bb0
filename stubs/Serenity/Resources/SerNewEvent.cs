// Stand-in for the video management server's client SDK (Dranetia.Serenity): an event the client posts to a system.
using System;
using System.Collections.Generic;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Resources
{
    public class SerNewEvent : ISerNewEvent
    {
        public string SituationType { get; set; }
        public string SourceDeviceID { get; set; }
        public string SourceUserName { get; set; }
        public DateTime Time { get; set; }
        public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();
    }
}
