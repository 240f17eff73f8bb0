// Stand-in for the video management server's client SDK (Dranetia.Serenity): a resource whose fields the user may change.
namespace Dranetia.Serenity.Interfaces
{
    public interface IModifiableResource
    {
        bool CanEdit { get; }
    }
}
