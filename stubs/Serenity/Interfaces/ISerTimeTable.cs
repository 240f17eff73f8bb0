// Stand-in for the video management server's client SDK (Dranetia.Serenity): ISerTimeTable.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerTimeTable
    {
    }
}
