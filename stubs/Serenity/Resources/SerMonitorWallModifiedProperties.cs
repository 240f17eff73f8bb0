// Stand-in for the video management server's client SDK (Dranetia.Serenity): SerMonitorWallModifiedProperties.
namespace Dranetia.Serenity.Resources
{
    public class SerMonitorWallModifiedProperties
    {
        public string MonitorWallId { get; set; }
    }
}
