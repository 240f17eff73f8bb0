// Stand-in for the video management server's client SDK (Dranetia.Serenity): the device info of an in-memory data source.
using Dranetia.Phoenix.Interfaces.Devices;

namespace Dranetia.Serenity.InMemory
{
    public class InMemoryStreamingDeviceInfo : IStreamingDeviceInfo
    {
        public InMemoryStreamingDeviceInfo(bool isImmersive)
        {
            IsImmersive = isImmersive;
        }

        public bool IsImmersive { get; }

        public StreamingDeviceType DeviceType => IsImmersive ? StreamingDeviceType.Immersive : StreamingDeviceType.Video;
    }
}
