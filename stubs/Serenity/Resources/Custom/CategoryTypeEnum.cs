// Stand-in for the video management server's client SDK (Dranetia.Serenity): whose tabs and workspaces a list filter asks for.
namespace Dranetia.Serenity.Resources.Custom
{
    public enum CategoryTypeEnum
    {
        PublicAndMyTabs = 0
    }
}
