// Stand-in for the video management server's client SDK (Dranetia.Serenity): the limits a field of a resource must keep.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerLimit
    {
    }
}
