using System;

namespace Dranetia.Phoenix.PluginHostInterfaces
{
    /// <summary>
    /// An overlay plugin, shown over the data source it carries.
    /// </summary>
    [Serializable]
    public class LaunchOverlayPlugin : LaunchDataSource
    {
        public string PluginId { get; set; }

        public string PluginKey { get; set; }
    }
}
