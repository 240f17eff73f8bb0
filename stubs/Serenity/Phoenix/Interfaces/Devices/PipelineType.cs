// Stand-in for the video management server's client SDK (Dranetia.Serenity): the rendering pipeline a device's video needs (kept here because IStreamingDeviceInfo hands it out).
namespace Dranetia.Phoenix.Interfaces.Devices
{
    /// <summary>
    /// The rendering pipeline a camera's video needs (panoramic cameras are dewarped).
    /// </summary>
    public enum PipelineType
    {
        None,
        Evolution,
        Optera,
        Fisheye,
        Rgb32,
        Rtsp,
        Live,
        Playback,
        Mediaskin,
        MvrPlayback,
        Flat = None
    }
}
