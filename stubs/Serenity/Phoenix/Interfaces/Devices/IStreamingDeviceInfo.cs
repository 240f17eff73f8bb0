// Stand-in for the video management server's client SDK (Dranetia.Serenity): what a data source's device tells about its video (kept here because ISerDataSource hands it out).
namespace Dranetia.Phoenix.Interfaces.Devices
{
    public interface IStreamingDeviceInfo
    {
        bool IsImmersive { get; }
        StreamingDeviceType DeviceType { get; }
        bool IsGenericImmersive { get; }
        PipelineType PipelineType { get; }
    }
}
