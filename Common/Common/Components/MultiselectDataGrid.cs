using System.Windows.Controls;

namespace Dranetia.Phoenix.Common.Components
{
    /// <summary>
    /// A read-only data grid whose rows can be selected several at a time.
    /// </summary>
    public class MultiselectDataGrid : DataGrid
    {
        public MultiselectDataGrid()
        {
            SelectionMode = DataGridSelectionMode.Extended;
            SelectionUnit = DataGridSelectionUnit.FullRow;
            IsReadOnly = true;
            AutoGenerateColumns = false;
        }
    }
}
