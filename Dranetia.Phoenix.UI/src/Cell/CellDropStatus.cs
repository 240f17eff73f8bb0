namespace Dranetia.Phoenix.UI.Cell
{
    /// <summary>
    /// Represents a drop status for a cell.
    /// </summary>
    public enum CellDropStatus
    {
        /// <summary>
        /// The cell is empty, containing no asset.
        /// </summary>
        Empty,

        /// <summary>
        /// The cell is occupied, containing an asset.
        /// </summary>
        Occupied,

        /// <summary>
        /// The cell at the drop location already contains the asset being dropped.
        /// </summary>
        Duplicate,

        /// <summary>
        /// The cell is empty, containing no asset.
        /// </summary>
        Dropped,

        /// <summary>
        /// The cell (this) already contains asset, but another cell contains the asset being dragged into cell (this).
        /// </summary>
        Swapped,

        /// <summary>
        /// The cell can take a drop: it is empty.
        /// </summary>
        Available = Empty
    }
}
