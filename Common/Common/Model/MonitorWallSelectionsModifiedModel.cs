using System.Collections.Generic;

namespace Dranetia.Phoenix.Common.Model
{
    /// <summary>
    /// A change of the users' cell selections on a wall: the selections before and after.
    /// </summary>
    public class MonitorWallSelectionsModifiedModel
    {
        public MonitorWallSelectionsModifiedModel(string monitorWallId, IList<MonitorCellSelectionModel> originalMonitorCellSelections,
            IList<MonitorCellSelectionModel> newMonitorCellSelections, bool isChangeFromMySystem)
        {
            MonitorWallId = monitorWallId;
            OriginalMonitorCellSelections = originalMonitorCellSelections ?? new List<MonitorCellSelectionModel>();
            NewMonitorCellSelections = newMonitorCellSelections ?? new List<MonitorCellSelectionModel>();
            IsChangeFromMySystem = isChangeFromMySystem;
        }

        public string MonitorWallId { get; }

        public IList<MonitorCellSelectionModel> OriginalMonitorCellSelections { get; }

        public IList<MonitorCellSelectionModel> NewMonitorCellSelections { get; }

        /// <summary>
        /// Whether this workstation made the change.
        /// </summary>
        public bool IsChangeFromMySystem { get; }
    }
}
