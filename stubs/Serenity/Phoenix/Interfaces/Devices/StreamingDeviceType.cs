// Stand-in for the video management server's client SDK (Dranetia.Serenity): the kinds of streaming device (kept here because IStreamingDeviceInfo hands it out).
namespace Dranetia.Phoenix.Interfaces.Devices
{
    /// <summary>
    /// Kind of device (and view of it) that a stream comes from.
    /// </summary>
    public enum StreamingDeviceType
    {
        Unknown,
        Video,
        CameraIFrame,
        Frames,
        Ptz,
        Optical,
        Digital,
        Rotate,
        Fisheye,
        Panomorph,
        Panorama,
        Panoramic,
        Immersive,
        ImmersiveFrontView,
        ImmersiveCeilingMount,
        ImmersiveWallMount,
        ImmersiveOnePtz,
        ImmersiveTwoPtz,
        ImmersiveFourPtz,
        ImmersiveVideoPanoramicCamera,
        ImmersiveVideoTelescopicCamera,
        ImmersiveVideoTrackingCamera,
        Optera,
        Arc,
        Avigilon,
        DVR,
        RMS,
        VX,
        DranetiaPlayer,
        Rotate180
    }
}
