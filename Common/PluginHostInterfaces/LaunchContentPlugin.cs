using System;

namespace Dranetia.Phoenix.PluginHostInterfaces
{
    /// <summary>
    /// A content plugin to open in a cell.
    /// </summary>
    [Serializable]
    public class LaunchContentPlugin : LaunchContent
    {
        public string PluginId { get; set; }

        public string PluginKey { get; set; }
    }
}
