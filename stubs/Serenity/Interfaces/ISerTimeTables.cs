// Stand-in for the video management server's client SDK (Dranetia.Serenity): ISerTimeTables.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerTimeTables
    {
    }
}
