using System;

namespace Dranetia.Phoenix.PluginHostInterfaces
{
    /// <summary>
    /// A map to open in a cell.
    /// </summary>
    [Serializable]
    public class LaunchMap : LaunchContent
    {
        public string MapId { get; set; }
    }
}
