// Stand-in for the video management server's client SDK (Dranetia.Serenity): ISerDiscovery.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerDiscovery
    {
    }
}
