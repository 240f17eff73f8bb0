using System;
using System.Threading.Tasks;
using System.Windows;
using Functional.Option;

namespace Dranetia.Phoenix.UI.Tucson.Core.Immersive
{
    /// <summary>
    /// Steers the views of an immersive video. Positions in a cell are fractions of its width and height.
    /// </summary>
    public interface IImmersivePtzOperations : IDisposable
    {
        Task<Option<DividerValues>> GetDividerValues();

        SubCell DetermineSubCell(Point cellPosition, DividerValues dividerValues);

        /// <summary>
        /// The absolute pan (X) and tilt (Y) shown at the position within the sub-cell.
        /// </summary>
        Task<Option<Point>> GetAbsoluteCoordsFromCellCoords(double x, double y, SubCell subCell);

        Task SetAbsoluteCoords(double pan, double tilt, double zoom, SubCell subCell);

        Task Drag(Point from, Point to, bool inSteerableView);

        Task ZoomInOnPoint(Point point);

        Task ZoomOutOnPoint(Point point);

        Task SetImmersivePositionIndicator(bool shown);

        /// <summary>
        /// True when the view took the layout.
        /// </summary>
        Task<bool> SetCellLayout(CellLayout cellLayout);

        /// <summary>
        /// The divider between the overview and the steerable view as it is now.
        /// </summary>
        DividerValues CurrentDividerValues { get; }

        Task SetDividerPosition(double percentToCenterOfDivider);

        /// <summary>
        /// The part of the view a point of it (in fractions of the view) is in, by the current divider.
        /// </summary>
        SubCell DetermineSubCell(Point cellPosition);

        /// <summary>
        /// The position last asked of the steerable view (pan, tilt, zoom), or null when none was.
        /// </summary>
        Tuple<double, double, double> GetLastRequestedCoordinates();

        /// <summary>
        /// Where the part of the view points (pan, tilt, zoom); None for a part that points nowhere.
        /// </summary>
        Task<Option<(double X, double Y, double Z)>> GetAbsoluteCoordinates(SubCell subCell);

        /// <summary>
        /// Puts the steerable view back at a saved position.
        /// </summary>
        void RestoreState(double x, double y, double z);

        /// <summary>
        /// Shows (in the color) or hides the mark that the view steers linked PTZ cameras.
        /// </summary>
        Task SetShowLinkedPtzIndicator(bool isEnabled, System.Windows.Media.Color? color = null);

        Task<Option<CellLayout>> GetCellLayout();

        /// <summary>
        /// Raised when the view's cell layout was changed.
        /// </summary>
        event EventHandler<CellLayoutChangedEventArgs> CellLayoutChanged;
    }
}
