// Stand-in for the video management server's client SDK (Dranetia.Serenity): what changed on a monitor (the properties of a monitor-modified event).
namespace Dranetia.Serenity.Resources
{
    public class SerMonitorModifiedProperties
    {
        public string MonitorId { get; set; }
        public SerMonitorChanges ModOriginal { get; set; }
        public SerMonitorChanges ModChanges { get; set; }
    }
}
