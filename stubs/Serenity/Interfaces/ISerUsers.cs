// Stand-in for the video management server's client SDK (Dranetia.Serenity): ISerUsers.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerUsers
    {
    }
}
