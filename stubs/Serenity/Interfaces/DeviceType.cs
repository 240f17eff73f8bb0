// Stand-in for the video management server's client SDK (Dranetia.Serenity): DeviceType.
namespace Dranetia.Serenity.Interfaces
{
    public enum DeviceType
    {
        Camera,
        CameraUiMongoose,
        EDGE,
        MONITOR_WALL,
        Monitor,
        STREAMER_RECORDER,
        SavedViewLauncher,
        SoftwareVmsUser,
        Uiclient
    }
}
