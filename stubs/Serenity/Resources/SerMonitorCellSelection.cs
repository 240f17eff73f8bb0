// Stand-in for the video management server's client SDK (Dranetia.Serenity): a user's selected cell on a monitor wall (1-based monitor position and cell).
using System;

namespace Dranetia.Serenity.Resources
{
    public class SerMonitorCellSelection
    {
        public int MonitorIndex { get; set; }
        public int CellIndex { get; set; }
        public string Username { get; set; }
        public string InputMode { get; set; }
        public DateTime LastModifiedTime { get; set; }
    }
}
