using Dranetia.Phoenix.Common.Model;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.Shared.MonitorWalls
{
    public static class SerCellDefinitionExtensions
    {
        /// <summary>
        /// Where a cell of a grid layout sits on a monitor's grid.
        /// </summary>
        public static CellLayoutModel ToCellLayoutModel(this ISerCellDefinition cellDefinition)
        {
            return new CellLayoutModel
            {
                Row = (int)cellDefinition.Row,
                Column = (int)cellDefinition.Column,
                RowSpan = (int)cellDefinition.Height,
                ColumnSpan = (int)cellDefinition.Width
            };
        }
    }
}
