// Stand-in for the video management server's client SDK (Dranetia.Serenity): what one in-memory system holds.
using System;
using System.Collections.Generic;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Resources;
using Newtonsoft.Json;

namespace Dranetia.Serenity.InMemory
{
    public class SerSystemData
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Host { get; set; }
        public int Port { get; set; }
        public string Version { get; set; } = "5.5";
        public List<SerUser> Users { get; set; } = new List<SerUser>();
        public List<SerRole> Roles { get; set; } = new List<SerRole>();
        public List<SerTag> Tags { get; set; } = new List<SerTag>();
        public List<SerSituation> Situations { get; set; } = new List<SerSituation>();
        public List<SerDataSource> DataSources { get; set; } = new List<SerDataSource>();
        public List<SerBookmark> Bookmarks { get; set; } = new List<SerBookmark>();
        public List<SerEvent> Events { get; set; } = new List<SerEvent>();
        public List<SerMonitor> Monitors { get; set; } = new List<SerMonitor>();
        public List<SerMonitorWall> MonitorWalls { get; set; } = new List<SerMonitorWall>();
        public List<SerDrawing> Drawings { get; set; } = new List<SerDrawing>();
        public List<SerDevice> Devices { get; set; } = new List<SerDevice>();
        public List<SerAccessPoint> AccessPoints { get; set; } = new List<SerAccessPoint>();
        public List<SerAlarmInput> AlarmInputs { get; set; } = new List<SerAlarmInput>();
        public List<InMemoryDataObject> DataObjects { get; set; } = new List<InMemoryDataObject>();

        /// <summary>
        /// The users signed in, by the auth token their sign-in was given.
        /// </summary>
        [JsonIgnore]
        public Dictionary<string, SerUser> Sessions { get; } = new Dictionary<string, SerUser>();

        /// <summary>
        /// The events clients posted, newest last.
        /// </summary>
        [JsonIgnore]
        public List<ISerNewEvent> ClientEvents { get; } = new List<ISerNewEvent>();

        /// <summary>
        /// The exports users made, and those they put in the trash.
        /// </summary>
        [JsonIgnore]
        public List<SerExport> Exports { get; } = new List<SerExport>();

        [JsonIgnore]
        public List<SerExport> TrashedExports { get; } = new List<SerExport>();

        /// <summary>
        /// Whether exports may, or must, be protected with a password.
        /// </summary>
        public bool ExportProtectEnabled { get; set; } = true;

        public bool ExportForceProtectEnabled { get; set; }

        /// <summary>
        /// Every client hears of a change through an event of the given type, marked with the user and workstation
        /// that made it.
        /// </summary>
        internal void AddChangeEvent(string situationType, Dictionary<string, object> properties, SerUser user, string workstationId)
        {
            var serEvent = new SerEvent
            {
                ID = Guid.NewGuid().ToString(),
                Situation_Type = situationType,
                Source_User_Name = user?.UPN,
                Source_Client_ID = workstationId,
                Time = DateTime.UtcNow.ToString("o"),
                Properties = properties,
                System = this,
                User = user
            };
            lock (Events)
            {
                Events.Add(serEvent);
            }
        }
    }
}
