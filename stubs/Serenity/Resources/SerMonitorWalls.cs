// Stand-in for the video management server's client SDK (Dranetia.Serenity): the monitor walls of one system.
using System.Collections.Generic;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Resources
{
    public class SerMonitorWalls : ISerMonitorWalls
    {
        public string SystemId { get; set; }
        public string SystemName { get; set; }
        public IList<ISerMonitorWall> MonitorWalls { get; set; } = new List<ISerMonitorWall>();
    }
}
