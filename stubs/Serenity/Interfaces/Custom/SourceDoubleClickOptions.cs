// Stand-in for the video management server's client SDK (Dranetia.Serenity): SourceDoubleClickOptions.
namespace Dranetia.Serenity.Interfaces.Custom
{
    public enum SourceDoubleClickOptions
    {
        NewMonitorWallTab,
        None,
        OpenInNewTiledWindow,
        ReplaceNextAvailableEmptyOrPlaybackCell,
        ReplaceSelected,
        open_new_tab_in_1x1
    }
}
