// Stand-in for the video management server's client SDK (Dranetia.Serenity): the state of a saved window.
namespace Dranetia.Serenity.Resources.Custom
{
    public enum WindowState
    {
        Normal,
        Minimized,
        Maximized
    }
}
