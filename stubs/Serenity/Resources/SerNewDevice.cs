// Stand-in for the video management server's client SDK (Dranetia.Serenity): a new device to add to a system.
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Resources
{
    public class SerNewDevice : ISerNewDevice
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Ip { get; set; }
        public string Model { get; set; }
        public string Version { get; set; }
        public DeviceType DeviceType { get; set; }
    }
}
