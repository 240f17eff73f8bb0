// Stand-in for the video management server's client SDK (Dranetia.Serenity): CellContentType.
namespace Dranetia.Serenity.Interfaces.Custom
{
    /// <summary>
    /// What a cell of a tab holds. The client names an empty cell, a video cell, a plug-in cell
    /// and an overlay plug-in cell in more than one way; those names are aliases.
    /// </summary>
    public enum CellContentType
    {
        Empty,
        Video,
        Plugin,
        OverlayPlugin,
        Application,
        ClientPlugin,
        DesktopContent,
        Map,
        Playback,
        SDKPlugin,
        ServerPlugin,
        StaticImage,
        WebApp,
        None = Empty,
        Camera = Video,
        Content = Video,
        DataSource = Video,
        Source = Video,
        VIDEO_CAMERA = Video,
        LiveVideoAndRecording = Video,
        PluginCell = Plugin,
        ContentPlugin = Plugin,
        Overlay = OverlayPlugin,
        OverlayPluginCell = OverlayPlugin
    }
}
