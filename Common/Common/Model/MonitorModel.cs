using System.Collections.Generic;
using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.Common.Model
{
    /// <summary>
    /// A monitor of a system's monitor walls, as the client shows it.
    /// </summary>
    public class MonitorModel : SeObservableObject
    {
        public string Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The number the system knows the monitor by; null when none is set.
        /// </summary>
        public int? Number { get; set; }

        public string DeviceId { get; set; }

        public string SystemId { get; set; }

        private string _layout;
        private int? _selectedCell;
        private int? _maximizedCell;
        private bool _isSelected;

        /// <summary>
        /// The name of the monitor's cell layout (a LayoutType name).
        /// </summary>
        public string Layout
        {
            get => _layout;
            set => Set(ref _layout, value);
        }

        public IList<MonitorCellModel> Cells { get; set; } = new List<MonitorCellModel>();

        /// <summary>
        /// The 0-based index of the selected cell; null when none is.
        /// </summary>
        public int? SelectedCell
        {
            get => _selectedCell;
            set => Set(ref _selectedCell, value);
        }

        /// <summary>
        /// The 0-based index of the cell filling the monitor; null when none does.
        /// </summary>
        public int? MaximizedCell
        {
            get => _maximizedCell;
            set => Set(ref _maximizedCell, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => Set(ref _isSelected, value);
        }

        /// <summary>
        /// Whether the user may send sources and layouts to this monitor.
        /// </summary>
        public bool IsUserAllowedToSendTo { get; set; }

        /// <summary>
        /// Tells the views that the content of a cell changed.
        /// </summary>
        public void NotifyCellsUpdated()
        {
            NotifyPropertyChanged(nameof(Cells));
        }

        public override string ToString()
        {
            return $"monitor {Number} ({Name})";
        }
    }
}
