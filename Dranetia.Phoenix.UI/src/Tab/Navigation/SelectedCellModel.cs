/*
 * Wraps an ITabCell, forwarding its Id and TabViewModel. On every read it looks up the cell's live
 * video view model through the tab's capabilities instead of caching it. The data source comes
 * from that view model, or, for a monitor wall cell that has none, from its Ixmeria data source
 * model. Callers invoke OnCellViewModelChanged so that bindings re-read both computed properties.
 */
using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.UI.Tab.Navigation
{
    public class SelectedCellModel : SeObservableObject, ITabCell
    {
        private readonly ITabCell _cellInfo;
      
        public SelectedCellModel(ITabCell cell)
        {
            _cellInfo = cell;
        }

        public int Id
        {
            get { return _cellInfo.Id; }
        }

        public ViewModel.TabViewModelBase TabViewModel
        {
            get { return _cellInfo.TabViewModel; }
        }

        public Cell.VideoCellViewModelBase CellViewModel
        {
            get
            {
                if (_cellInfo != null)
                {
                    var viewModel = TabViewModel?.Capabilities?.Cells?.GetCellViewModel(_cellInfo) as Cell.VideoCellViewModelBase;
                    // A view model that is being cleaned up counts as absent, so bindings never
                    // get one mid-teardown. A null result also fails the == false test and returns
                    // null.
                    if (viewModel?.IsCleaningUp == false)
                    {
                        return viewModel;
                    }
                }
                return null;
            }
        }
        public Dranetia.Serenity.Interfaces.ISerDataSource SerDataSource
        {
            get
            {
                if (CellViewModel?.DataSource == null)
                {
                    // Only reached when there is no view model data source, so a live view model's
                    // source always takes precedence.
                    if (_cellInfo is MonitorWallTab.MonitorWallTabCell monitorCell)
                    {
                        if (monitorCell.Cell.DataSourceModel is Prime.SourceList.IxmeriaDataSourceModel dataSourceModel)
                        {
                            return dataSourceModel.SerDataSource;
                        }
                    }
                }
                return CellViewModel?.DataSource;
            }
        }

        public ITabCell GetOriginalTabCell()
        {
            return _cellInfo;
        }

        internal void OnCellViewModelChanged()
        {
            RaisePropertyChanged(() => CellViewModel);
            RaisePropertyChanged(() => SerDataSource);
        }
    }
}
