// Stand-in for the video management server's client SDK (Dranetia.Serenity): ISerConfigSmartCompression.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerConfigSmartCompression
    {
    }
}
