// Stand-in for the video management server's client SDK (Dranetia.Serenity): ISerDataSession.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerDataSession
    {
    }
}
