// Stand-in for the video management server's client SDK (Dranetia.Serenity): where a monitor sits on a monitor wall.
namespace Dranetia.Serenity.Resources
{
    public class SerMonitorPosition
    {
        public string MonitorId { get; set; }
        public double Left { get; set; }
        public double Top { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }
}
