using Dranetia.Phoenix.Interfaces.Plugins;
using Dranetia.Phoenix.Interfaces.Streaming;

namespace Dranetia.Phoenix.DataTypes.Plugins
{
    public class PluginStartInfo : IPluginStartInfo
    {
        public PluginStartInfo(string id, string key, string name, PluginType type, IDataSourceStartInfo dataSourceStartInfo = null)
        {
            // Everything is kept as given. DataSourceStartInfo stays null unless one is passed.
            ID = id;
            Key = key;
            Name = name;
            Type = type;
            DataSourceStartInfo = dataSourceStartInfo;
        }

        public string ID { get; }

        public string Key { get; }

        public string Name { get; }

        public PluginType Type { get; }

        public IDataSourceStartInfo DataSourceStartInfo { get; }
    }
}
