// Stand-in for the video management server's client SDK (Dranetia.Serenity): the account of a user.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerUserAccount
    {
    }
}
