using System;
using System.Threading;

namespace Dranetia.Phoenix.Common.Model
{
    /// <summary>
    /// A change to one cell of a monitor: each changed field as it was (Original) and as it is now
    /// (New). Index is the 1-based cell index.
    /// </summary>
    public class MonitorCellModifiedModel
    {
        private static int _lastDebugId;

        public MonitorCellModifiedModel()
        {
            DebugId = Interlocked.Increment(ref _lastDebugId);
        }

        public MonitorCellModifiedModel(string systemId, int index, string monitorId, string monitorName)
            : this()
        {
            SystemId = systemId;
            Index = index;
            MonitorId = monitorId;
            MonitorName = monitorName;
        }

        /// <summary>
        /// Tells this change apart from others in the log.
        /// </summary>
        public int DebugId { get; }

        public string SystemId { get; set; }

        public int Index { get; set; }

        public string MonitorId { get; set; }

        public string MonitorName { get; set; }

        /// <summary>
        /// Whether this workstation made the change itself.
        /// </summary>
        public bool IsFromThisClient { get; set; }

        public string OriginalDataSourceId { get; set; }
        public string NewDataSourceId { get; set; }

        public double? OriginalCropHeight { get; set; }
        public double? NewCropHeight { get; set; }

        public double? OriginalCropWidth { get; set; }
        public double? NewCropWidth { get; set; }

        public double? OriginalSpeed { get; set; }
        public double? NewSpeed { get; set; }

        public DateTime? OriginalTime { get; set; }
        public DateTime? NewTime { get; set; }

        public DateTime? OriginalTimeAnchor { get; set; }
        public DateTime? NewTimeAnchor { get; set; }

        public int? OriginalX { get; set; }
        public int? NewX { get; set; }

        public int? OriginalY { get; set; }
        public int? NewY { get; set; }

        public int? OriginalZ { get; set; }
        public int? NewZ { get; set; }

        public override string ToString()
        {
            return string.Format("Monitor {0} cell {1}: data source {2} -> {3}, time {4} -> {5}, speed {6} -> {7}, x/y/z {8}/{9}/{10} -> {11}/{12}/{13}",
                MonitorId, Index, OriginalDataSourceId, NewDataSourceId, OriginalTime, NewTime, OriginalSpeed, NewSpeed,
                OriginalX, OriginalY, OriginalZ, NewX, NewY, NewZ);
        }
    }
}
