// Stand-in for the video management server's client SDK (Dranetia.Serenity): ISerConfigBookmark.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerConfigBookmark
    {
    }
}
