/*
 * Contract giving read-only access to the collection of data source view models.
 */
using Dranetia.Phoenix.UI.Cell.Models;
using Dranetia.Phoenix.Common.Paging;

namespace Dranetia.Phoenix.UI.Util
{
    public interface IDataSourceManager
    {
        IAsyncCollection<DataSourceViewModel> DataSources { get; }
    }
}
