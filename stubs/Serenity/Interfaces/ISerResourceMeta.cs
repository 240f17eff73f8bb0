// Stand-in for the video management server's client SDK (Dranetia.Serenity): ISerResourceMeta.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerResourceMeta
    {
    }
}
