using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.Interfaces.Devices;

namespace Dranetia.Phoenix.DataTypes.Video
{
    /// <summary>
    /// How a video is to be streamed and decoded.
    /// </summary>
    public class VideoConfiguration
    {
        public VideoConfiguration(PipelineType pipelineType, ProtocolType streamingMethod = ProtocolType.Rtsp, bool useGpuDecode = false,
            ServerConnectionBandwidth connectionSpeed = ServerConnectionBandwidth.Broadband)
        {
            PipelineType = pipelineType;
            StreamingMethod = streamingMethod;
            UseGpuDecode = useGpuDecode;
            ConnectionSpeed = connectionSpeed;
        }

        public PipelineType PipelineType { get; }

        public ProtocolType StreamingMethod { get; }

        public bool UseGpuDecode { get; }

        public ServerConnectionBandwidth ConnectionSpeed { get; }
    }
}
