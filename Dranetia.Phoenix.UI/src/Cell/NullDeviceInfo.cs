/*
 * Describes a streaming device with fixed answers: type Unknown, neither kind of immersive, and
 * the Flat pipeline.
 */
using DeviceInterfaces = Dranetia.Phoenix.Interfaces.Devices;

namespace Dranetia.Phoenix.UI.Cell
{
    public class NullDeviceInfo : DeviceInterfaces.IStreamingDeviceInfo
    {
        public DeviceInterfaces.StreamingDeviceType DeviceType => DeviceInterfaces.StreamingDeviceType.Unknown;

        public bool IsImmersive => false;
        public bool IsGenericImmersive => false;
        public DeviceInterfaces.PipelineType PipelineType => DeviceInterfaces.PipelineType.Flat;
    }
}
