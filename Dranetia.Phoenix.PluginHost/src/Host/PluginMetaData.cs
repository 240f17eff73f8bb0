using Dranetia.Phoenix.Interfaces.Plugins;
using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.PluginHost.Host
{
    /// <summary>
    /// A discovered plugin as the client lists it; two are the same plugin when their id and key
    /// match.
    /// </summary>
    public class PluginMetaData : IPluginStartInfo
    {
        public PluginMetaData(PluginStartupInfo startupInfo)
        {
            StartupInfo = startupInfo;
        }

        public PluginStartupInfo StartupInfo { get; }

        public string ID => StartupInfo.PluginID;

        public string Key => StartupInfo.Key;

        public string Name => StartupInfo.Name;

        public string Version => StartupInfo.Version;

        /// <summary>
        /// A plugin started from the list is started without a data source.
        /// </summary>
        public Dranetia.Phoenix.Interfaces.Streaming.IDataSourceStartInfo DataSourceStartInfo => null;

        public string Description => StartupInfo.Description;

        public string FullAssemblyPath => StartupInfo.FullAssemblyPath;

        public PluginType Type => StartupInfo.IsOverlay ? PluginType.Overlay : PluginType.Content;

        /// <summary>
        /// The key the plugin's saved credentials are stored under.
        /// </summary>
        public string PasswordKey => $"{StartupInfo.PluginID}_{StartupInfo.Key}";

        public override bool Equals(object obj)
        {
            return obj is PluginMetaData other &&
                   other.StartupInfo.PluginID == StartupInfo.PluginID &&
                   other.StartupInfo.Key == StartupInfo.Key;
        }

        public override int GetHashCode()
        {
            return (StartupInfo.PluginID ?? string.Empty).GetHashCode() ^ (StartupInfo.Key ?? string.Empty).GetHashCode();
        }

        public override string ToString() => Name;
    }
}
