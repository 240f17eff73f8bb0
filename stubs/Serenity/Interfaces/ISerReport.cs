// Stand-in for the video management server's client SDK (Dranetia.Serenity): ISerReport.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerReport
    {
    }
}
