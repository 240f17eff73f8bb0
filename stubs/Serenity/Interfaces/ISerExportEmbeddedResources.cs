// Stand-in for the video management server's client SDK (Dranetia.Serenity): the resources an export embeds.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerExportEmbeddedResources
    {
        ISerUser User { get; }
    }
}
