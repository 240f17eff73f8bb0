// Stand-in for the video management server's client SDK (Dranetia.Serenity): ISerSchedules.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerSchedules
    {
    }
}
