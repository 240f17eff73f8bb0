// Stand-in for the video management server's client SDK (Dranetia.Serenity): the name of a user as another resource refers to it.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerUserInfo : Dranetia.Phoenix.Interfaces.User.IEmployeeInfo
    {
        string SystemId { get; }
    }
}
