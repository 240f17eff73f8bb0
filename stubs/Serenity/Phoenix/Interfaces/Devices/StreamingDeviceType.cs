// Stand-in for the video management server's client SDK (Dranetia.Serenity): the kinds of streaming device (kept here because IStreamingDeviceInfo hands it out).
namespace Dranetia.Phoenix.Interfaces.Devices
{
    /// <summary>
    /// Kind of device (and view of it) that a stream comes from. Where the client names one kind twice, the
    /// second name stands for the same value: an optical (PTZ-able) video camera, the digital view of frames, and
    /// the panoramic immersive camera that takes one immersive PTZ view (and shows the immersive icon).
    /// </summary>
    public enum StreamingDeviceType
    {
        Unknown,
        Video,
        CameraIFrame,
        Frames,
        Ptz,
        Rotate,
        Fisheye,
        Panomorph,
        Panorama,
        Panoramic,
        ImmersiveFrontView,
        ImmersiveCeilingMount,
        ImmersiveWallMount,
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
        Rotate180,
        Optical = Video,
        Digital = Frames,
        ImmersiveOnePtz = ImmersiveVideoPanoramicCamera,
        Immersive = ImmersiveVideoPanoramicCamera
    }
}
