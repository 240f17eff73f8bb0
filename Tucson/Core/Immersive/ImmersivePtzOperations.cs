using System;
using System.Threading.Tasks;
using System.Windows;
using Functional.Option;

namespace Dranetia.Phoenix.UI.Tucson.Core.Immersive
{
    /// <summary>
    /// Steers an immersive video's view (ImmersiveView). The overview (Cell1) shows the whole pan and tilt range;
    /// the steerable view (Cell2) shows the range divided by the zoom around the current position.
    /// </summary>
    public class ImmersivePtzOperations : IImmersivePtzOperations
    {
        /// <summary>
        /// Zooming on a point doubles or halves the zoom; the view keeps it within 1..8.
        /// </summary>
        private const double ZOOM_FACTOR = 2;

        private readonly ImmersiveView _view;

        public ImmersivePtzOperations(ImmersiveView view)
        {
            _view = view;
        }

        public Task<Option<DividerValues>> GetDividerValues()
        {
            // Under the All layout there is no divider to report.
            Option<DividerValues> values = _view.CellLayout == CellLayout.All
                ? Option<DividerValues>.None
                : new DividerValues(_view.DividerPosition);
            return Task.FromResult(values);
        }

        public SubCell DetermineSubCell(Point cellPosition, DividerValues dividerValues)
        {
            // Points above the divider's center lie in the overview; the rest lie in the steerable
            // view.
            return cellPosition.Y < dividerValues.PercentToCenterOfDivider ? SubCell.Cell1 : SubCell.Cell2;
        }

        public Task<Option<Point>> GetAbsoluteCoordsFromCellCoords(double x, double y, SubCell subCell)
        {
            Option<Point> result;
            if (subCell == SubCell.Cell1)
            {
                // Overview: the cell's 0..1 maps onto the whole -2..2 range, so x 0.75 gives pan
                // 1.
                result = new Point(x * 4 - 2, y * 4 - 2);
            }
            else if (subCell == SubCell.Cell2)
            {
                // Steerable view: the offset from the middle, divided by the zoom, around the
                // current position. At pan 1 and zoom 4, x 0.75 gives 1 + 1/4 = 1.25.
                result = new Point(_view.Pan + (x * 4 - 2) / _view.Zoom, _view.Tilt + (y * 4 - 2) / _view.Zoom);
            }
            else
            {
                // The divider points nowhere.
                result = Option<Point>.None;
            }
            return Task.FromResult(result);
        }

        public Task SetAbsoluteCoords(double pan, double tilt, double zoom, SubCell subCell)
        {
            // Whatever the sub-cell, this sets the steerable view; the view clamps the values.
            _view.SetPosition(pan, tilt, zoom);
            return Task.CompletedTask;
        }

        /// <summary>
        /// A drag across the whole cell turns the view by 4 / zoom, the full -2..2 range at zoom 1;
        /// the zoom stays.
        /// </summary>
        public Task Drag(Point from, Point to, bool inSteerableView)
        {
            // Dragging moves the picture with the pointer, so the view turns the other way.
            _view.SetPosition(_view.Pan - (to.X - from.X) * 4 / _view.Zoom, _view.Tilt - (to.Y - from.Y) * 4 / _view.Zoom, Coordinates.IgnoreZoom);
            return Task.CompletedTask;
        }

        public Task ZoomInOnPoint(Point point)
        {
            // At zoom 8 this stays 8, the view's maximum.
            _view.SetPosition(_view.Pan, _view.Tilt, _view.Zoom * ZOOM_FACTOR);
            return Task.CompletedTask;
        }

        public Task ZoomOutOnPoint(Point point)
        {
            _view.SetPosition(_view.Pan, _view.Tilt, _view.Zoom / ZOOM_FACTOR);
            return Task.CompletedTask;
        }

        public Task SetImmersivePositionIndicator(bool shown)
        {
            return Task.CompletedTask;
        }

        public event System.EventHandler<CellLayoutChangedEventArgs> CellLayoutChanged;

        /// <summary>
        /// All and AllEqual have no divider, so its center is 0 and it takes no height; only
        /// DynamicSplit marks the position as moved by the view.
        /// </summary>
        public DividerValues CurrentDividerValues => _view.CellLayout == CellLayout.All || _view.CellLayout == CellLayout.AllEqual
            ? new DividerValues(0)
            : new DividerValues(_view.DividerPosition, _view.CellLayout == CellLayout.DynamicSplit);

        public Task SetDividerPosition(double percentToCenterOfDivider)
        {
            // Clamped to 0..1: -0.2 becomes 0, 1.3 becomes 1.
            _view.DividerPosition = Math.Max(0, Math.Min(1, percentToCenterOfDivider));
            // A divider moved inside the cell while it shows All switches it to Split, raising
            // CellLayoutChanged. A divider at 0 or 1 leaves it All.
            if (_view.CellLayout == CellLayout.All && _view.DividerPosition > 0 && _view.DividerPosition < 1)
            {
                SetCellLayout(CellLayout.Split);
            }
            return Task.CompletedTask;
        }

        public SubCell DetermineSubCell(Point cellPosition)
        {
            DividerValues divider = CurrentDividerValues;
            // No divider height, from a layout without a divider or a divider at an edge: the
            // whole cell is the overview.
            if (divider.PercentHeightOfDivider <= 0)
            {
                return SubCell.Cell1;
            }
            // Half the divider's height either side of its center is the divider: at 0.5, from
            // 0.49 to 0.51.
            if (Math.Abs(cellPosition.Y - divider.PercentToCenterOfDivider) <= divider.PercentHeightOfDivider / 2)
            {
                return SubCell.Divider;
            }
            return DetermineSubCell(cellPosition, divider);
        }

        public Tuple<double, double, double> GetLastRequestedCoordinates()
        {
            return _view.LastRequestedPosition;
        }

        public Task<Option<(double X, double Y, double Z)>> GetAbsoluteCoordinates(SubCell subCell)
        {
            // Only the steerable view points somewhere; the overview shows the whole range.
            Option<(double X, double Y, double Z)> result = subCell == SubCell.Cell2
                ? (_view.Pan, _view.Tilt, _view.Zoom)
                : Option<(double X, double Y, double Z)>.None;
            return Task.FromResult(result);
        }

        public void RestoreState(double x, double y, double z)
        {
            _view.SetPosition(x, y, z);
        }

        public Task SetShowLinkedPtzIndicator(bool isEnabled, System.Windows.Media.Color? color = null)
        {
            return Task.CompletedTask;
        }

        public Task<bool> SetCellLayout(CellLayout cellLayout)
        {
            // The event is raised only on a real change; the layout is always taken, so the answer
            // is always true.
            bool changed = _view.CellLayout != cellLayout;
            _view.CellLayout = cellLayout;
            if (changed)
            {
                CellLayoutChanged?.Invoke(this, new CellLayoutChangedEventArgs(cellLayout));
            }
            return Task.FromResult(true);
        }

        public Task<Option<CellLayout>> GetCellLayout()
        {
            return Task.FromResult<Option<CellLayout>>(_view.CellLayout);
        }

        /// <summary>
        /// Owns nothing: the view belongs to the controller it came from.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
