// Stand-in for the video management server's client SDK (Dranetia.Serenity): ISerConfigMotion.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerConfigMotion
    {
    }
}
