namespace Dranetia.Phoenix.Common.Model
{
    /// <summary>
    /// A change of a monitor's maximized cell (1-based, as the system counts) or layout name.
    /// </summary>
    public class MonitorModifiedModel
    {
        public MonitorModifiedModel(string systemId, string monitorId, int? originalMaximizedCell, int? newMaximizedCell,
            string originalLayout, string newLayout)
        {
            SystemId = systemId;
            MonitorId = monitorId;
            OriginalMaximizedCell = originalMaximizedCell;
            NewMaximizedCell = newMaximizedCell;
            OriginalLayout = originalLayout;
            NewLayout = newLayout;
        }

        public string SystemId { get; }

        public string MonitorId { get; }

        public int? OriginalMaximizedCell { get; }

        public int? NewMaximizedCell { get; }

        public string OriginalLayout { get; }

        public string NewLayout { get; }

        /// <summary>
        /// Null on both sides counts as unchanged, while null against a number counts as a change.
        /// </summary>
        public bool IsMaximizedCellChanged => OriginalMaximizedCell != NewMaximizedCell;

        /// <summary>
        /// The names are compared ordinally with case, so null and empty count as different.
        /// </summary>
        public bool IsLayoutChanged => OriginalLayout != NewLayout;
    }
}
