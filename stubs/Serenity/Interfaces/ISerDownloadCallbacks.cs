// Stand-in for the video management server's client SDK (Dranetia.Serenity): what a download reports back.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerDownloadCallbacks
    {
    }
}
