// Stand-in for the video management server's client SDK (Dranetia.Serenity): CellContentType.
namespace Dranetia.Serenity.Interfaces.Custom
{
    public enum CellContentType
    {
        Application,
        Camera,
        ClientPlugin,
        Content,
        ContentPlugin,
        DataSource,
        DesktopContent,
        Empty,
        LiveVideoAndRecording,
        Map,
        None,
        Overlay,
        OverlayPlugin,
        OverlayPluginCell,
        Playback,
        Plugin,
        PluginCell,
        SDKPlugin,
        ServerPlugin,
        Source,
        StaticImage,
        VIDEO_CAMERA,
        Video,
        WebApp
    }
}
