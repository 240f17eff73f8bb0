// Stand-in for the video management server's client SDK (Dranetia.Serenity): ISerConfigEvent.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerConfigEvent
    {
    }
}
