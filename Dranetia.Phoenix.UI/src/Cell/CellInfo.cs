/*
 * Settable data holder for a cell's grid column, row, width and height, plus its maximized flag,
 * exposed through ICellInfo with no logic of its own.
 */
using System.Diagnostics.CodeAnalysis;

namespace Dranetia.Phoenix.UI.Cell
{
    [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
    [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
    public class CellInfo : ICellInfo
    {
        public CellInfo()
        {
        }

        public uint Column { get; set; }
        public uint Row { get; set; }
        public uint Height { get; set; }
        public uint Width { get; set; }
        public bool IsMaximizedCellActivated { get; set; }
    }
}
