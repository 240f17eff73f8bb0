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

        Task SetCellLayout(CellLayout cellLayout);

        Task<Option<CellLayout>> GetCellLayout();
    }
}
