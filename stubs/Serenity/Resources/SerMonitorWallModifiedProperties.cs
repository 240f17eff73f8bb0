// Stand-in for the video management server's client SDK (Dranetia.Serenity): what changed on a monitor wall (the properties of a monitor-wall-modified event).
namespace Dranetia.Serenity.Resources
{
    public class SerMonitorWallModifiedProperties
    {
        public string MonitorWallId { get; set; }
        public SerMonitorWallChanges ModOriginal { get; set; }
        public SerMonitorWallChanges ModChanges { get; set; }
    }
}
