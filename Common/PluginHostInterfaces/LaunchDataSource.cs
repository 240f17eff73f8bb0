using System;

namespace Dranetia.Phoenix.PluginHostInterfaces
{
    /// <summary>
    /// A camera or other data source to show, live or from a start time.
    /// </summary>
    [Serializable]
    public class LaunchDataSource : LaunchContent
    {
        public string DataSourceId { get; set; }

        public DateTime? StartTimeUtc { get; set; }

        public TimeSpan? LoopDuration { get; set; }

        public bool IsPlaying { get; set; }
    }
}
