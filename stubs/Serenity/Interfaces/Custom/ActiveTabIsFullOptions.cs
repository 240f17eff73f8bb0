// Stand-in for the video management server's client SDK (Dranetia.Serenity): what a new source does when the active tab is full.
namespace Dranetia.Serenity.Interfaces.Custom
{
    public enum ActiveTabIsFullOptions
    {
        ReplaceSelectedCell,
        ReplaceExistingPlaybackCell,
        OpenNewTab
    }
}
