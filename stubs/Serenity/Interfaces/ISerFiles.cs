// Stand-in for the video management server's client SDK (Dranetia.Serenity): ISerFiles.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerFiles
    {
    }
}
