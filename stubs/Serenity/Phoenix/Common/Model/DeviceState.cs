// Stand-in for the video management server's client SDK (Dranetia.Serenity): whether a device is reachable.
namespace Dranetia.Phoenix.Common.Model
{
    public enum DeviceState
    {
        Online,
        Offline
    }
}
