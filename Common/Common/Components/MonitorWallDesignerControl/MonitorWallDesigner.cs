using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Dranetia.Phoenix.Common.Model;

namespace Dranetia.Phoenix.Common.Components.MonitorWallDesignerControl
{
    /// <summary>
    /// Shows the monitors of the data context's SelectedMonitorWall where they sit on the wall and
    /// keeps the wall's selected cell. Cells are picked through the data context
    /// (IMonitorWallCellSelector) and shown as selected once SelectCell confirms them.
    /// </summary>
    public class MonitorWallDesigner : ItemsControl, IMonitorWallCellNavigator
    {
        private MonitorModel _selectedMonitor;
        private MonitorCellModel _selectedCell;

        public MonitorWallDesigner()
        {
            ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(Canvas)));
            // Items are the positions of the data context's SelectedMonitorWall. Items that are
            // not MonitorPositionModel are skipped by Positions.
            SetBinding(ItemsSourceProperty, new Binding("SelectedMonitorWall.Positions"));
        }

        private IEnumerable<MonitorPositionModel> Positions =>
            ItemsSource?.OfType<MonitorPositionModel>() ?? Enumerable.Empty<MonitorPositionModel>();

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new MonitorViewer();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is MonitorViewer;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            var viewer = (MonitorViewer)element;
            // Each viewer is bound to its own position item. Canvas.Left and Canvas.Top place it
            // on the wall's Canvas.
            viewer.SetBinding(MonitorViewer.MonitorProperty, new Binding(nameof(MonitorPositionModel.Monitor)) { Source = item });
            viewer.SetBinding(Canvas.LeftProperty, new Binding(nameof(MonitorPositionModel.Left)) { Source = item });
            viewer.SetBinding(Canvas.TopProperty, new Binding(nameof(MonitorPositionModel.Top)) { Source = item });
            viewer.SetBinding(WidthProperty, new Binding(nameof(MonitorPositionModel.Width)) { Source = item });
            viewer.SetBinding(HeightProperty, new Binding(nameof(MonitorPositionModel.Height)) { Source = item });
        }

        public void GetSelectedCell(out MonitorModel monitor, out MonitorCellModel cell)
        {
            monitor = _selectedMonitor;
            cell = _selectedCell;
        }

        public MonitorModel GetSelectedMonitor()
        {
            return _selectedMonitor;
        }

        /// <summary>
        /// Shows a cell as the wall's selected one; nulls clear the selection.
        /// </summary>
        public void SelectCell(MonitorModel monitor, MonitorCellModel cell)
        {
            // The old flag is cleared before the new one is set, so selecting the same cell again
            // leaves it selected.
            if (_selectedCell != null)
            {
                _selectedCell.IsSelected = false;
            }
            // The old monitor's SelectedCell is cleared only when the monitor changes. The same
            // monitor's value is overwritten below.
            if (_selectedMonitor != null && _selectedMonitor != monitor)
            {
                _selectedMonitor.SelectedCell = null;
            }

            _selectedMonitor = monitor;
            // A cell without a monitor is ignored, and the selection is cleared.
            _selectedCell = monitor != null ? cell : null;

            if (_selectedCell != null)
            {
                _selectedCell.IsSelected = true;
            }
            if (_selectedMonitor != null)
            {
                // Stores the cell's index, or null when there is no cell.
                _selectedMonitor.SelectedCell = _selectedCell?.Index;
            }
        }

        /// <summary>
        /// Fills the monitor with the cell; a null cell shows the monitor's whole layout again.
        /// </summary>
        public void SetMaximizedCell(MonitorModel monitor, MonitorCellModel cell)
        {
            if (monitor != null)
            {
                // A null cell clears MaximizedCell.
                monitor.MaximizedCell = cell?.Index;
            }
        }

        public bool NavigateLeft() => Navigate(-1, 0);

        public bool NavigateRight() => Navigate(1, 0);

        public bool NavigateUp() => Navigate(0, -1);

        public bool NavigateDown() => Navigate(0, 1);

        /// <summary>
        /// Asks the selector for the cell next to the selected one in a direction: first within
        /// the monitor, then on the nearest monitor of the wall that way.
        /// </summary>
        private bool Navigate(int dx, int dy)
        {
            var selector = DataContext as IMonitorWallCellSelector;
            // The selected monitor's position is found by reference. A monitor that is not on this
            // wall cannot be navigated from.
            var position = Positions.FirstOrDefault(p => p.Monitor != null && p.Monitor == _selectedMonitor);
            if (selector == null || position == null || _selectedCell == null)
            {
                return false;
            }

            // Bounds are in wall coordinates, so the same rectangle is also compared against the
            // cells of the neighbouring monitor.
            var from = GetCellBounds(position, _selectedCell);
            var next = FindNeighbour(position, from, dx, dy, false);
            if (next == null)
            {
                // Only the single nearest monitor that way is tried.
                position = FindNeighbourPosition(position, dx, dy);
                if (position == null)
                {
                    return false;
                }
                next = FindNeighbour(position, from, dx, dy, true);
            }
            if (next == null)
            {
                return false;
            }

            selector.RequestSelect(position.Monitor, next);
            return true;
        }

        private MonitorCellModel FindNeighbour(MonitorPositionModel position, Rect from, int dx, int dy, bool otherMonitor)
        {
            MonitorCellModel best = null;
            double bestDistance = double.MaxValue;
            var maximized = position.Monitor.MaximizedCell;
            // Null cells and the selected cell are never candidates.
            foreach (var cell in position.Monitor.Cells.Where(c => c != null && c != _selectedCell))
            {
                // While a cell is maximized, only that cell can be reached on this monitor.
                if (maximized.HasValue && maximized.Value != cell.Index)
                {
                    continue;
                }

                var bounds = GetCellBounds(position, cell);
                // The cell must lie that way of the selected one and overlap it across the move;
                // another monitor's cells only need to lie that way.
                bool ahead = dx < 0 ? bounds.Right <= from.Left + 0.5 : dx > 0 ? bounds.Left >= from.Right - 0.5
                    : dy < 0 ? bounds.Bottom <= from.Top + 0.5 : bounds.Top >= from.Bottom - 0.5;
                bool overlaps = dx != 0 ? bounds.Top < from.Bottom && bounds.Bottom > from.Top
                    : bounds.Left < from.Right && bounds.Right > from.Left;
                // Edges within 0.5 of each other count as touching. For example, with from.Right
                // at 100, a cell whose Left is 99.6 still lies to the right.
                if (!ahead || (!otherMonitor && !overlaps))
                {
                    continue;
                }

                double along = dx < 0 ? from.Left - bounds.Right : dx > 0 ? bounds.Left - from.Right
                    : dy < 0 ? from.Top - bounds.Bottom : bounds.Top - from.Bottom;
                double across = dx != 0 ? Math.Abs(bounds.Top + bounds.Height / 2 - (from.Top + from.Height / 2))
                    : Math.Abs(bounds.Left + bounds.Width / 2 - (from.Left + from.Width / 2));
                // Distance along the move dominates, and the offset across only decides between
                // close cells. For example, a touching cell 400 off-centre scores 400 and beats an
                // aligned cell 1 further away, which scores 1000.
                double distance = along * 1000 + across;
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = cell;
                }
            }
            return best;
        }

        private MonitorPositionModel FindNeighbourPosition(MonitorPositionModel from, int dx, int dy)
        {
            // Monitors without cells are skipped. Candidates must lie wholly that way, within 0.5.
            return Positions
                .Where(p => p != from && p.Monitor != null && p.Monitor.Cells.Count > 0)
                .Where(p => dx < 0 ? p.Left + p.Width <= from.Left + 0.5 : dx > 0 ? p.Left >= from.Left + from.Width - 0.5
                    : dy < 0 ? p.Top + p.Height <= from.Top + 0.5 : p.Top >= from.Top + from.Height - 0.5)
                .OrderBy(p => dx != 0 ? Math.Abs(p.Left - from.Left) : Math.Abs(p.Top - from.Top))
                .ThenBy(p => dx != 0 ? Math.Abs(p.Top - from.Top) : Math.Abs(p.Left - from.Left))
                .FirstOrDefault();
        }

        /// <summary>
        /// Where a cell sits on the wall; a maximized cell fills its monitor.
        /// </summary>
        private static Rect GetCellBounds(MonitorPositionModel position, MonitorCellModel cell)
        {
            // Spans under 1 count as 1. For example, cells at column 0 span 1 and at column 1 span
            // 2 give 3 columns; on a 1920-wide position each column is then 640 wide.
            var laidOut = position.Monitor.Cells.Where(c => c?.CellLayout != null).ToList();
            if (cell.CellLayout == null || laidOut.Count == 0 || position.Monitor.MaximizedCell == cell.Index)
            {
                // A cell with no layout, a monitor with no laid-out cells, or a maximized cell
                // fills the whole monitor.
                return new Rect(position.Left, position.Top, position.Width, position.Height);
            }

            int columns = laidOut.Max(c => c.CellLayout.Column + Math.Max(1, c.CellLayout.ColumnSpan));
            int rows = laidOut.Max(c => c.CellLayout.Row + Math.Max(1, c.CellLayout.RowSpan));
            double cellWidth = position.Width / columns;
            double cellHeight = position.Height / rows;
            return new Rect(position.Left + cell.CellLayout.Column * cellWidth, position.Top + cell.CellLayout.Row * cellHeight,
                Math.Max(1, cell.CellLayout.ColumnSpan) * cellWidth, Math.Max(1, cell.CellLayout.RowSpan) * cellHeight);
        }
    }
}
