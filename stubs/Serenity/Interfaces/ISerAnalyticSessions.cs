// Stand-in for the video management server's client SDK (Dranetia.Serenity): ISerAnalyticSessions.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerAnalyticSessions
    {
    }
}
