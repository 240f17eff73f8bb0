using System.Windows;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Components
{
    /// <summary>
    /// A cell split in two by a divider, with PTZ driven from the top view.
    /// </summary>
    public interface ISplitCellComponent : IPtzComponent
    {
        /// <summary>
        /// Gets or sets the divider position in percentage from the bottom of the cell.
        /// </summary>
        double DividerPosition { get; set; }

        /// <summary>
        /// Determines if the given point is considered on the divider for ptz control or just below it. 
        /// </summary>
        /// <param name="cellPoint">The point within the cell in absolute pixel values. The cell bounds are (0, 0) to (cell width, cell height).</param>
        /// <returns> True if the point is just on the divider or short distance below it for ptz control.</returns>
        bool IsPointOnDivider(Point cellPoint);

        /// <summary>
        /// True when the point lies where PTZ input applies, in the same pixel coordinates as
        /// IsPointOnDivider.
        /// </summary>
        bool IsPointInPtzableView(Point cellPoint);

        /// <summary>
        /// Gets the height of the lower sub cell in pixels.
        /// </summary>
        /// <param name="totalViewSize">The total size of the cell view.</param>
        /// <returns>The height of the lower sub cell in pixels.</returns>
        double GetHeightOfBottomSubCell(Size totalViewSize);
    }
}
