// Stand-in for the video management server's client SDK (Dranetia.Serenity): ISerRoles.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerRoles
    {
    }
}
