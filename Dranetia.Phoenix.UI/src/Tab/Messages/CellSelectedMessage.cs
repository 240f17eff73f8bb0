using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Tab.Navigation;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Tab.Messages
{
    /// <summary>
    /// Message that notifies a cell has selected.
    /// </summary>
    public class CellSelectedMessage : MessageBase
    {
        /// <summary>
        /// Whether to focus on the selected cell.
        /// </summary>
        public bool FocusCell { get; }

        /// <summary>
        /// The cell that selected.
        /// </summary>
        public SelectedCellModel SelectedCell { get; }

        /// <summary>
        /// The data source of the selected cell.
        /// </summary>
        public ISerDataSource SelectedCellSerDataSource { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CellSelectedMessage"/> class.
        /// </summary>
        /// <param name="focusCell">Whether to focus on the selected cell.</param>
        /// <param name="selectedCell">The cell that selected.</param>
        /// <param name="selectedCellSerDataSource">The data source of the selected cell.</param>
        public CellSelectedMessage(bool focusCell, SelectedCellModel selectedCell, ISerDataSource selectedCellSerDataSource)
        {
            // The data source travels alongside the selected cell so recipients do not need to
            // look it up.
            FocusCell = focusCell;
            SelectedCell = selectedCell;
            SelectedCellSerDataSource = selectedCellSerDataSource;
        }
    }
}
