/*
 * An in-memory ICellSequencerHost that drives an AlarmCellSequencer against a list of 16 cell
 * slots, where null marks an empty cell. The constructor sets the tab mode to seconds with a
 * 10-second auto close, attaches itself as the sequencer's host and starts the sequence. The
 * sequencer then calls back into LoadCellAsync, CloseCell and GetNextEmptyCellIndex, which read
 * and write the slot list. CellCount limits how many leading slots count as active.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.Tab.TabMode;

namespace Dranetia.Phoenix.UI.Core.Components
{
    internal class MockAlarmSequencerHost : SeObservableObject, ICellSequencerHost
    {
        private int _cellCount = 1;
        private readonly ICellSequencer _alarmCellSequencer;
        private readonly AlarmSequenceTabModeModel _tabMode = new AlarmSequenceTabModeModel();
        private readonly ObservableCollection<DataSourceModel> _dataSourcesByCell = new ObservableCollection<DataSourceModel>();

        public MockAlarmSequencerHost(ISchedulerFactory schedulerFactory)
        {
            SchedulerFactory = schedulerFactory;
            DataSourcesToSequence = new ObservableCollection<DataSourceModel>();
            _tabMode.DwellTimeUnit = TimeUnit.Seconds;
            _tabMode.AutoCloseTime = 10;
            _tabMode.AutoCloseTimeUnit = TimeUnit.Seconds;
            _alarmCellSequencer = new AlarmCellSequencer(_tabMode, SchedulerFactory);
            // Host must be set before StartSequence so the sequencer can call back into this
            // object; the 16 slots are added only after the sequence has started.
            _alarmCellSequencer.Host = this;
            _alarmCellSequencer.StartSequence();

            // Add 16 rows, for a 4x4, as an example
            while (DataSourcesByCell.Count < 16)
                DataSourcesByCell.Add(null);
        }

        public int CellCount
        {
            get
            {
                return _cellCount;
            }
            set
            {
                // The new count may not exceed the 16 slots.
                if ((_cellCount >= 1) && (value <= DataSourcesByCell.Count))
                {
                    if (Set(ref _cellCount, value))
                    {
                        // Clear the cells taken away
                        for (int idx = _cellCount; idx <= (DataSourcesByCell.Count - 1); idx++)
                        {
                            DataSourcesByCell[idx] = null;
                        }
                        _alarmCellSequencer.OnCellCountChanged();
                    }
                }
            }
        }

        public ICellSequencer CellSequencer
        {
            get
            {
                return _alarmCellSequencer;
            }
        }

        public ObservableCollection<DataSourceModel> DataSourcesByCell
        {
            get { return _dataSourcesByCell; }
        }

        /// <summary>
        /// Gets a list of data sources to be sequenced.
        /// </summary>
        public IReadOnlyList<DataSourceModel> DataSourcesToSequence { get; private set; }

        /// <summary>
        /// Gets/Sets whether the player is currently playing or not.
        /// </summary>
        public bool IsPlaying { get; set; }

        public DataSourceModel LastDataSourceStreamed { get; set; }

        public ISchedulerFactory SchedulerFactory { get; private set; }

        public SequenceTabModeModel SequenceTabMode
        {
            get
            {
                return _tabMode;
            }
        }

        public Task CloseCell(DataSourceModel dataSource)
        {
            // Every slot holding this data source is cleared, not just the first, and all 16 slots
            // are searched regardless of CellCount.
            for (int idx = 0; idx <= (DataSourcesByCell.Count - 1); idx++)
            {
                if (DataSourcesByCell[idx] == dataSource)
                {
                    DataSourcesByCell[idx] = null;
                }
            }
            return Task.CompletedTask;
        }

        public Task<bool> LoadCellAsync(int layoutCellIndex, DataSourceModel dataSource, bool selectCell)
        {
            // Only indices below CellCount are accepted; returning false tells the sequencer the
            // cell was not loaded.
            if (layoutCellIndex <= (CellCount - 1))
            {
                DataSourcesByCell[layoutCellIndex] = dataSource;
                return Task.FromResult(true);
            }
            return Task.FromResult(false);
        }

        public void OnSequenceStarting()
        {
        }

        public int? GetNextEmptyCellIndex(int startIndex)
        {
            // Searches from startIndex to the last active cell, then wraps to the cells before
            // startIndex; with CellCount 4, startIndex 2 and only slot 0 empty, the first loop
            // finds nothing and the second returns 0.
            for (int cellIdx = startIndex; cellIdx <= (CellCount - 1); ++cellIdx)
            {
                if (DataSourcesByCell[cellIdx] == null)
                {
                    return cellIdx;
                }
            }
            if (startIndex > 0)
            {
                // Nothing empty after the base layoutCellIndex - wrap around
                for (int cellIdx = 0; cellIdx <= (startIndex - 1); ++cellIdx)
                {
                    if (DataSourcesByCell[cellIdx] == null)
                    {
                        return cellIdx;
                    }
                }
            }
            // No empty cells.
            return null;
        }

        /// <summary>
        /// Returns the first slot index holding the data source, or null; the search covers all 16
        /// slots, not only the active ones.
        /// </summary>
        public int? IsDataSourceStreaming(DataSourceModel dataSource)
        {
            for (int idx = 0; idx <= (DataSourcesByCell.Count - 1); idx++)
            {
                if (DataSourcesByCell[idx] == dataSource)
                {
                    return idx;
                }
            }
            return null;
        }

        public string GetDataSourceIdByCellIndex(int cellIndex)
        {
            return null;
        }

        public Task CloseCell(int cellIndex)
        {
            return Task.CompletedTask;
        }

        public void RemoveDataSourceFromSequence(DataSourceModel dataSource)
        {
        }
    }
}
