// Stand-in for the video management server's client SDK (Dranetia.Serenity): what changed on a monitor (the properties of a monitor-modified event).
using Newtonsoft.Json;

namespace Dranetia.Serenity.Resources
{
    public class SerMonitorModifiedProperties
    {
        [JsonProperty("monitor_id")]
        public string MonitorId { get; set; }

        [JsonProperty("mod_original")]
        public SerMonitorChanges ModOriginal { get; set; }

        [JsonProperty("mod_changes")]
        public SerMonitorChanges ModChanges { get; set; }
    }
}
