namespace Dranetia.Phoenix.Common.Model
{
    /// <summary>
    /// Where a cell sits in its monitor's layout grid (0-based row and column) and how many rows
    /// and columns it spans.
    /// </summary>
    public class CellLayoutModel
    {
        public int Row { get; set; }

        public int Column { get; set; }

        public int RowSpan { get; set; } = 1;

        public int ColumnSpan { get; set; } = 1;
    }
}
