// Stand-in for the video management server's client SDK (Dranetia.Serenity): ISerDrawings.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerDrawings
    {
    }
}
