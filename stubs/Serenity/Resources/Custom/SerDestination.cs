// Stand-in for the video management server's client SDK (Dranetia.Serenity): where a view is sent.
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Resources.Custom
{
    public class SerDestination : ISerDestination
    {
        public string SystemId { get; set; }
        public DestinationTypeEnum DestinationType { get; set; }
        public string DestinationUuid { get; set; }
        public string MonitorId { get; set; }
    }
}
