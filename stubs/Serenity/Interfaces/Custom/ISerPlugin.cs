// Stand-in for the video management server's client SDK (Dranetia.Serenity): ISerPlugin.
namespace Dranetia.Serenity.Interfaces.Custom
{
    public interface ISerPlugin
    {
        string PluginID { get; }
        string PluginKey { get; }
        string Name { get; }
        bool IsOverlay { get; }
    }
}
