// Stand-in for the video management server's client SDK (Dranetia.Serenity): the kinds of place a view is sent to.
namespace Dranetia.Serenity.Interfaces
{
    public enum DestinationTypeEnum
    {
        WORKSTATION,
        Device
    }
}
