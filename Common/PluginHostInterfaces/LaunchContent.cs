using System;
using System.Collections.Generic;

namespace Dranetia.Phoenix.PluginHostInterfaces
{
    /// <summary>
    /// Something a plugin asks the host to show, or that is dragged onto a cell; ReservedParams
    /// carries extra values such as the plugin name.
    /// </summary>
    [Serializable]
    public abstract class LaunchContent
    {
        public Dictionary<string, string> ReservedParams { get; set; } = new Dictionary<string, string>();
    }
}
