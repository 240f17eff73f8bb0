/*
 * Exposes the data source view model collection through IDataSourceManager. The only constructor
 * is private, so no code outside this class can create an instance.
 */
using System.Diagnostics.CodeAnalysis;
using Dranetia.Phoenix.UI.Cell.Models;
using Dranetia.Phoenix.Communication;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Paging;

namespace Dranetia.Phoenix.UI.Util
{
    /// <summary>
    /// Contains all data sources.
    /// </summary>
    public class DataSourceManager : IDataSourceManager
    {
        private IAsyncCollection<DataSourceViewModel> _dataSources;

        private DataSourceManager()
        {
        }

        public IAsyncCollection<DataSourceViewModel> DataSources => _dataSources;
    }
}
