// Stand-in for the video management server's client SDK (Dranetia.Serenity): ISerNotifications.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerNotifications
    {
    }
}
