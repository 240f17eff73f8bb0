// Stand-in for the video management server's client SDK (Dranetia.Serenity): a monitor wall held by an in-memory system.
using System.Collections.Generic;

namespace Dranetia.Serenity.Resources
{
    public class SerMonitorWall
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public List<SerMonitorPosition> Positions { get; set; } = new List<SerMonitorPosition>();
        public List<SerMonitorCellSelection> Selections { get; set; } = new List<SerMonitorCellSelection>();
    }
}
