// Stand-in for the video management server's client SDK (Dranetia.Serenity): the tab mode a tab list filter asks for.
namespace Dranetia.Serenity.Resources.Custom
{
    public enum TabModeEnum
    {
        Stream = 0
    }
}
