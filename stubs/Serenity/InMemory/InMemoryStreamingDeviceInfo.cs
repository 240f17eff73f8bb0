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

        /// <summary>
        /// An immersive (panoramic) camera is the panoramic immersive kind, which the cell and the monitor wall drive with
        /// the immersive PTZ controller; any other is a video camera.
        /// </summary>
        public StreamingDeviceType DeviceType => IsImmersive ? StreamingDeviceType.ImmersiveVideoPanoramicCamera : StreamingDeviceType.Video;

        /// <summary>
        /// An immersive device of no particular make (all in-memory immersive devices are).
        /// </summary>
        public bool IsGenericImmersive => IsImmersive;

        /// <summary>
        /// An immersive (fisheye) video is dewarped; any other is shown flat.
        /// </summary>
        public PipelineType PipelineType => IsImmersive ? PipelineType.Fisheye : PipelineType.None;
    }
}
