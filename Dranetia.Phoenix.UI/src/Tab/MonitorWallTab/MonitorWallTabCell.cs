using System;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.UI.Tab.ViewModel;

namespace Dranetia.Phoenix.UI.Tab.MonitorWallTab
{
    /// <summary>
    /// Adapter class serving as a bridge between the unified MonitorWall and the OpsCenter.
    /// Exposes strongly-typed Monitors and MonitorCells by which to access information about a
    /// Tile.
    /// </summary>
    public class MonitorWallTabCell : ITabCell
    {
        /// <summary>
        /// Held weakly so a cell never keeps its tab view model alive after the tab is closed.
        /// </summary>
        private readonly WeakReference<TabViewModelBase> _tabViewModel;
        private readonly MonitorModel _monitor;
        private readonly MonitorCellModel _cell;

        public MonitorWallTabCell(TabViewModelBase tbv, MonitorModel monitor, MonitorCellModel cell)
        {
            _tabViewModel = new WeakReference<TabViewModelBase>(tbv);
            _monitor = monitor;
            _cell = cell;
        }

        public TabViewModelBase TabViewModel
        {
            get
            {
                TabViewModelBase vm;
                // Returns null once the view model has been collected; callers must handle that.
                _tabViewModel.TryGetTarget(out vm);

                return vm;
            }
        }

        public MonitorModel Monitor { get { return _monitor; } }

        public MonitorCellModel Cell { get { return _cell; } }

        public int Id 
        {
            // Monitor number in the upper 16 bits, cell index in the lower: monitor 3, cell 5
            // gives 196613. A null number counts as 0, and an index of 65536 or more would overlap
            // the monitor bits.
            get { return ((_monitor.Number ?? 0) << 16) | _cell.Index; }
        }
    }
}
