// Stand-in for the video management server's client SDK (Dranetia.Serenity): FolderTagState.
namespace Dranetia.Serenity.Enums
{
    public enum FolderTagState
    {
        Collapsed,
        Expanded
    }
}
