// Stand-in for the video management server's client SDK (Dranetia.Serenity): the names of a person, which users and user references share (kept here because ISerUser extends it).
namespace Dranetia.Phoenix.Interfaces.User
{
    public interface IEmployeeInfo
    {
        string Name { get; }
        string FirstName { get; }
        string LastName { get; }
    }
}
