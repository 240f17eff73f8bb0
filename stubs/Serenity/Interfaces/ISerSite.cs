// Stand-in for the video management server's client SDK (Dranetia.Serenity): the system a resource belongs to, as the signed-in user sees it.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerSite
    {
        string SystemId { get; }
        string Name { get; }
        string Username { get; }
    }
}
