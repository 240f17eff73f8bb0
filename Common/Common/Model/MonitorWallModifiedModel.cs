using System.Collections.Generic;

namespace Dranetia.Phoenix.Common.Model
{
    /// <summary>
    /// A change of where monitors sit on a wall: the positions before and after.
    /// </summary>
    public class MonitorWallModifiedModel
    {
        public MonitorWallModifiedModel(string monitorWallId, IList<MonitorPositionModel> originalMonitorPositions,
            IList<MonitorPositionModel> newMonitorPositions, bool isChangeFromMySystem)
        {
            MonitorWallId = monitorWallId;
            OriginalMonitorPositions = originalMonitorPositions ?? new List<MonitorPositionModel>();
            NewMonitorPositions = newMonitorPositions ?? new List<MonitorPositionModel>();
            IsChangeFromMySystem = isChangeFromMySystem;
        }

        public string MonitorWallId { get; }

        public IList<MonitorPositionModel> OriginalMonitorPositions { get; }

        public IList<MonitorPositionModel> NewMonitorPositions { get; }

        /// <summary>
        /// Whether this workstation made the change.
        /// </summary>
        public bool IsChangeFromMySystem { get; }
    }
}
