// Stand-in for the video management server's client SDK (Dranetia.Serenity): the kind of a stored window of a workspace.
namespace Dranetia.Serenity.Interfaces.Custom
{
    public enum WindowType
    {
        TabWindow,
        Prime
    }
}
