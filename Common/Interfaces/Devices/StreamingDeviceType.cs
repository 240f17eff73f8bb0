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
        DranetiaPlayer
    }
}
