// Stand-in for the video management server's client SDK (Dranetia.Serenity): a new device to add to a system.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerNewDevice
    {
        string Id { get; set; }
        string Name { get; set; }
        string Ip { get; set; }
        string Model { get; set; }
        string Version { get; set; }
        DeviceType DeviceType { get; set; }
    }
}
