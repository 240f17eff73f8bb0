// Stand-in for the video management server's client SDK (Dranetia.Serenity): ISerEventNotifier.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerEventNotifier
    {
    }
}
