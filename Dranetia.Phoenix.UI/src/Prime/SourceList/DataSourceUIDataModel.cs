using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.UI.Prime.SourceList
{
    /// <summary>
    /// Per-cell UI state in the source views; holds only the selection flag and raises change
    /// notification through Set.
    /// </summary>
    public class DataSourceUIDataModel : SeObservableObject
    {
        #region Member Variables

        private bool _isSelectedCell;

        #endregion

        /// <summary>
        /// Gets or sets a value indicating whether this cell is the selected cell.
        /// </summary>
        public bool IsSelectedCell
        {
            get { return _isSelectedCell; }
            set { Set(ref _isSelectedCell, value); }
        }


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DataSourceUIDataModel"/> class.
        /// </summary>
        public DataSourceUIDataModel()
        {
        }

        #endregion
    }
}
