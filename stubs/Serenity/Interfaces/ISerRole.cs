// Stand-in for the video management server's client SDK (Dranetia.Serenity): a role of a system.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerRole
    {
        string Name { get; }
    }
}
