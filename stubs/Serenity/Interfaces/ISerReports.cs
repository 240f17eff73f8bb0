// Stand-in for the video management server's client SDK (Dranetia.Serenity): ISerReports.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerReports
    {
    }
}
