// Stand-in for the video management server's client SDK (Dranetia.Serenity): the fields of a monitor wall before or after a change.
using System.Collections.Generic;

namespace Dranetia.Serenity.Resources
{
    public class SerMonitorWallChanges
    {
        public List<SerMonitorPosition> Positions { get; set; } = new List<SerMonitorPosition>();
        public List<SerMonitorCellSelection> Selections { get; set; } = new List<SerMonitorCellSelection>();
    }
}
