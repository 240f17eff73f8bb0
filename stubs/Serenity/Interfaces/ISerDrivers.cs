// Stand-in for the video management server's client SDK (Dranetia.Serenity): ISerDrivers.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerDrivers
    {
    }
}
