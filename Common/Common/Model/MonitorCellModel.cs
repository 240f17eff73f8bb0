using System;
using System.Collections.Generic;
using System.Linq;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.Common.Model
{
    /// <summary>
    /// A cell of a monitor of a monitor wall: what it shows (source, time, speed, digital PTZ view)
    /// and how this client shows it. Index is 0-based.
    /// </summary>
    public class MonitorCellModel : SeObservableObject
    {
        /// <summary>
        /// Any number of users may hold a selection on this cell at once. The cell counts as remote
        /// controlled while at least one selection is held.
        /// </summary>
        private readonly List<MonitorCellSelectionModel> _remoteControlSelections = new List<MonitorCellSelectionModel>();
        private string _dataSourceId;
        private string _previousDataSourceId;
        private DataSourceModel _dataSourceModel;
        private double? _speed;
        private DateTime? _time;
        private DateTime? _timeAnchor;
        private int? _x;
        private int? _y;
        private int? _z;
        private double? _cropWidth;
        private double? _cropHeight;
        private CellLayoutModel _cellLayout;
        private bool _isSelected;
        private CameraPtzStatus _ptzMode;
        private object _dataContext;

        public int Index { get; set; }

        public string MonitorId { get; set; }

        public string SystemId { get; set; }

        /// <summary>
        /// The monitor holding this cell.
        /// </summary>
        public MonitorModel MonitorModel { get; set; }

        public string DataSourceId
        {
            get => _dataSourceId;
            set
            {
                // The old value is read before Set overwrites the field, so it can still be
                // recorded.
                var previous = _dataSourceId;
                // History is kept only when Set reports a change and the old source was not empty.
                // Setting A, then null, then B leaves PreviousDataSourceId at A.
                if (Set(ref _dataSourceId, value) && !string.IsNullOrEmpty(previous))
                {
                    PreviousDataSourceId = previous;
                }
            }
        }

        /// <summary>
        /// The source the cell showed before its current one.
        /// </summary>
        public string PreviousDataSourceId
        {
            get => _previousDataSourceId;
            set => Set(ref _previousDataSourceId, value);
        }

        public DataSourceModel DataSourceModel
        {
            get => _dataSourceModel;
            set => Set(ref _dataSourceModel, value);
        }

        public double? Speed
        {
            get => _speed;
            set => Set(ref _speed, value);
        }

        public DateTime? Time
        {
            get => _time;
            set => Set(ref _time, value);
        }

        public DateTime? TimeAnchor
        {
            get => _timeAnchor;
            set => Set(ref _timeAnchor, value);
        }

        public int? X
        {
            get => _x;
            set => Set(ref _x, value);
        }

        public int? Y
        {
            get => _y;
            set => Set(ref _y, value);
        }

        public int? Z
        {
            get => _z;
            set => Set(ref _z, value);
        }

        public double? CropWidth
        {
            get => _cropWidth;
            set => Set(ref _cropWidth, value);
        }

        public double? CropHeight
        {
            get => _cropHeight;
            set => Set(ref _cropHeight, value);
        }

        public CellLayoutModel CellLayout
        {
            get => _cellLayout;
            set => Set(ref _cellLayout, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => Set(ref _isSelected, value);
        }

        public CameraPtzStatus PtzMode
        {
            get => _ptzMode;
            set => Set(ref _ptzMode, value);
        }

        /// <summary>
        /// What the cell's view binds to.
        /// </summary>
        public object DataContext
        {
            get => _dataContext;
            set => Set(ref _dataContext, value);
        }

        public IMonitorWallCellPtzManager MonitorWallCellPtzManager { get; set; }

        public bool IsRemoteControlled => _remoteControlSelections.Count > 0;

        /// <summary>
        /// Duplicates are not checked, so adding the same selection twice keeps both copies.
        /// </summary>
        public void AddRemoteControlSelection(MonitorCellSelectionModel selection)
        {
            _remoteControlSelections.Add(selection);
            NotifyRemoteControlSelectionsChanged();
        }

        public void SetRemoteControlSelections(IReadOnlyCollection<MonitorCellSelectionModel> selections)
        {
            _remoteControlSelections.Clear();
            // A null collection counts as empty and clears every selection.
            _remoteControlSelections.AddRange(selections ?? Enumerable.Empty<MonitorCellSelectionModel>());
            NotifyRemoteControlSelectionsChanged();
        }

        public void RemoveRemoteControlSelections()
        {
            _remoteControlSelections.Clear();
            NotifyRemoteControlSelectionsChanged();
        }

        /// <summary>
        /// Every change to the list must call this. IsRemoteControlled is computed and has no
        /// setter that would raise its own notification.
        /// </summary>
        private void NotifyRemoteControlSelectionsChanged()
        {
            NotifyPropertyChanged(nameof(IsRemoteControlled));
        }
    }
}
