// Stand-in for the video management server's client SDK (Dranetia.Serenity): ISerSchedule.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerSchedule
    {
    }
}
