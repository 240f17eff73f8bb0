using System;
using System.Linq;
using System.Windows;
using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.Common.Model
{
    /// <summary>
    /// Where a monitor sits on its monitor wall, in the wall's units.
    /// </summary>
    public class MonitorPositionModel : SeObservableObject
    {
        private double _left;
        private double _top;
        private double _width;
        private double _height;
        private MonitorModel _monitor;

        public string MonitorId { get; set; }

        public MonitorModel Monitor
        {
            get => _monitor;
            set => Set(ref _monitor, value);
        }

        public double Left
        {
            get => _left;
            set => Set(ref _left, value);
        }

        public double Top
        {
            get => _top;
            set => Set(ref _top, value);
        }

        public double Width
        {
            get => _width;
            set => Set(ref _width, value);
        }

        public double Height
        {
            get => _height;
            set => Set(ref _height, value);
        }

        /// <summary>
        /// The cell of the monitor nearest to a point of the wall, among the cells that touch the
        /// sides asked for (all cells when none is asked for); null when the monitor has no cells.
        /// </summary>
        public MonitorCellModel FindClosestMonitorCell(Point point, bool checkLeft = false, bool checkRight = false,
            bool checkTop = false, bool checkBottom = false)
        {
            // Null cells are dropped first, so a list holding only nulls returns null.
            var cells = Monitor?.Cells?.Where(c => c != null).ToList();
            if (cells == null || cells.Count == 0)
            {
                return null;
            }

            // Cells without a layout cannot be placed. When no cell has one, the first non-null
            // cell in list order is returned.
            var laidOut = cells.Where(c => c.CellLayout != null).ToList();
            if (laidOut.Count == 0)
            {
                return cells[0];
            }

            // The grid size is taken from the furthest edge any cell reaches, and a span below 1
            // counts as 1. A cell at column 1 spanning 2 gives 3 columns.
            int columns = laidOut.Max(c => c.CellLayout.Column + Math.Max(1, c.CellLayout.ColumnSpan));
            int rows = laidOut.Max(c => c.CellLayout.Row + Math.Max(1, c.CellLayout.RowSpan));

            // A cell touches the right or bottom side when its far edge reaches the grid size.
            var candidates = laidOut.Where(c =>
                (!checkLeft || c.CellLayout.Column == 0) &&
                (!checkRight || c.CellLayout.Column + Math.Max(1, c.CellLayout.ColumnSpan) == columns) &&
                (!checkTop || c.CellLayout.Row == 0) &&
                (!checkBottom || c.CellLayout.Row + Math.Max(1, c.CellLayout.RowSpan) == rows)).ToList();
            // When no cell touches every side asked for, all laid-out cells compete instead.
            if (candidates.Count == 0)
            {
                candidates = laidOut;
            }

            // Ties, such as a point inside overlapping cells where both distances are 0, go to the
            // lowest Index.
            return candidates
                .OrderBy(c => DistanceSquared(point, GetCellBounds(c, columns, rows)))
                .ThenBy(c => c.Index)
                .First();
        }

        private Rect GetCellBounds(MonitorCellModel cell, int columns, int rows)
        {
            // The monitor is split evenly. Width 300 over 3 columns gives 100 each, so column 1
            // spanning 2 starts at Left+100 and is 200 wide.
            double cellWidth = Width / columns;
            double cellHeight = Height / rows;
            return new Rect(Left + cell.CellLayout.Column * cellWidth, Top + cell.CellLayout.Row * cellHeight,
                Math.Max(1, cell.CellLayout.ColumnSpan) * cellWidth, Math.Max(1, cell.CellLayout.RowSpan) * cellHeight);
        }

        private static double DistanceSquared(Point point, Rect bounds)
        {
            // This is the gap from the point to the rectangle, 0 inside it. A point at x 50
            // against a rectangle spanning 100 to 200 gives dx 50. Squaring keeps the order
            // without a square root.
            double dx = Math.Max(Math.Max(bounds.Left - point.X, 0), point.X - bounds.Right);
            double dy = Math.Max(Math.Max(bounds.Top - point.Y, 0), point.Y - bounds.Bottom);
            return dx * dx + dy * dy;
        }
    }
}
