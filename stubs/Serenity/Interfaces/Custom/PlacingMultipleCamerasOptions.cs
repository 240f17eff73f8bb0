// Stand-in for the video management server's client SDK (Dranetia.Serenity): where several dropped cameras go.
namespace Dranetia.Serenity.Interfaces.Custom
{
    public enum PlacingMultipleCamerasOptions
    {
        FirstCameraOnFirstEmptyCell,
        CameraOnEveryCamera
    }
}
