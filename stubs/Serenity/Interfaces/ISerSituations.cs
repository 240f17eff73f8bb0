// Stand-in for the video management server's client SDK (Dranetia.Serenity): ISerSituations.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerSituations
    {
    }
}
