// Stand-in for the video management server's client SDK (Dranetia.Serenity): whether a system accepted a change to a resource of the given kind.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerResponse<in T>
    {
        bool IsSuccess { get; }
    }
}
