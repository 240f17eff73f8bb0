using Dranetia.Phoenix.Common.Model;

namespace Dranetia.Phoenix.Common.Interfaces
{
    /// <summary>
    /// A view element that shows a data source and has its DataSourceModel kept up to date by the
    /// managers it registers with.
    /// </summary>
    public interface IDataSourceFrameworkElement : IFrameworkElement
    {
        DataSourceModel DataSourceModel { get; }
    }
}
