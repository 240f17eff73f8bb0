// Stand-in for the video management server's client SDK (Dranetia.Serenity): how a user signs in.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerUserAuth
    {
    }
}
