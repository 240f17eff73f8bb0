// Stand-in for the video management server's client SDK (Dranetia.Serenity): ISerPixelSearch.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerPixelSearch
    {
    }
}
