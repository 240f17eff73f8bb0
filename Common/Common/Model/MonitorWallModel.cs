using System.Collections.Generic;
using System.Linq;
using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.Common.Model
{
    /// <summary>
    /// A monitor wall of a system: its monitors where they sit, and the users' current cell
    /// selections on it.
    /// </summary>
    public class MonitorWallModel : SeObservableObject
    {
        private IList<MonitorPositionModel> _positions = new List<MonitorPositionModel>();
        private IList<MonitorCellSelectionModel> _selections = new List<MonitorCellSelectionModel>();

        public string Id { get; set; }

        public string Name { get; set; }

        public string SystemId { get; set; }

        public string SystemName { get; set; }

        /// <summary>
        /// Tells walls of different systems apart even when their ids are alike.
        /// </summary>
        public string MultiSystemUniqueId => SystemId + "_" + Id;

        public IList<MonitorPositionModel> Positions
        {
            get => _positions;
            set => Set(ref _positions, value ?? new List<MonitorPositionModel>());
        }

        public IList<MonitorCellSelectionModel> Selections
        {
            get => _selections;
            set => Set(ref _selections, value ?? new List<MonitorCellSelectionModel>());
        }

        public MonitorPositionModel FindPosition(string monitorId)
        {
            return Positions.FirstOrDefault(p => p.MonitorId == monitorId);
        }

        public bool ContainsMonitor(string monitorId)
        {
            return FindPosition(monitorId) != null;
        }

        public void RemoveMonitorPosition(string monitorId)
        {
            var position = FindPosition(monitorId);
            if (position != null)
            {
                Positions.Remove(position);
                NotifyPropertyChanged(nameof(Positions));
            }
        }
    }
}
