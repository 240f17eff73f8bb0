using Dranetia.Phoenix.Interfaces.Cell;
using Dranetia.Phoenix.Interfaces.Streaming;

namespace Dranetia.Phoenix.Interfaces.Plugins
{
    /// <summary>
    /// A plugin to start in a cell; an overlay plugin may carry the data source it lies over.
    /// </summary>
    public interface IPluginStartInfo : ICellStartInfo
    {
        string ID { get; }

        string Key { get; }

        string Name { get; }

        PluginType Type { get; }

        IDataSourceStartInfo DataSourceStartInfo { get; }
    }
}
