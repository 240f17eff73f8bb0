// Stand-in for the video management server's client SDK (Dranetia.Serenity): ISerConfigPtz.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerConfigPtz
    {
    }
}
