// Stand-in for the video management server's client SDK (Dranetia.Serenity): the status flags of a device.
namespace Dranetia.Serenity.Interfaces
{
    public enum DeviceStatus
    {
        Online,
        Offline,
        Initializing
    }
}
