// Stand-in for the video management server's client SDK (Dranetia.Serenity): ISerAnalyticSession.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerAnalyticSession
    {
    }
}
