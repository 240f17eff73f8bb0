using System;

namespace Dranetia.Phoenix.Common.Model
{
    /// <summary>
    /// A user's selection of one cell of a monitor wall: the 0-based monitor position in the wall
    /// and the 0-based cell of that monitor, who selected it, in which input mode and when.
    /// </summary>
    public class MonitorCellSelectionModel
    {
        public int MonitorIndex { get; set; }

        public int CellIndex { get; set; }

        public string Username { get; set; }

        public MonitorCellInputMode InputMode { get; set; }

        public DateTime LastModifiedTime { get; set; }
    }
}
