// Stand-in for the video management server's client SDK (Dranetia.Serenity): where a view is sent (a monitor of a workstation).
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerDestination
    {
        string SystemId { get; set; }
        DestinationTypeEnum DestinationType { get; set; }
        string DestinationUuid { get; set; }
        string MonitorId { get; set; }
    }
}
