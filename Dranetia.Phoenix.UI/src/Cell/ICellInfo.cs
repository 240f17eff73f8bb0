namespace Dranetia.Phoenix.UI.Cell
{
    /// <summary>
    /// Position and size are unsigned values. Height and Width are relative to other cells in the
    /// workspace, not pixels.
    /// </summary>
    public interface ICellInfo
    {
        /// <summary>
        /// Gets the column number for this cell.
        /// </summary>
        uint Column { get; }

        /// <summary>
        /// Gets the row number for this cell.
        /// </summary>
        uint Row { get; }

        /// <summary>
        /// Gets the height, in measured units, this cell occupies on screen.  Note that height is not
        /// in pixel units and may actually be fractional, relative to other cells in a workspace.
        /// </summary>
        uint Height { get; }

        /// <summary>
        /// Gets the width, in measured units, this cell occupies on screen.  Note that width is not in
        /// pixel units and may actually be fractional, relative to other cells in a workspace. 
        /// </summary>
        uint Width { get; }

        /// <summary>
        /// Gets a value indicating whether or not this cell is the activated cell in maximized mode.
        /// </summary>
        bool IsMaximizedCellActivated { get; }
    }
}
