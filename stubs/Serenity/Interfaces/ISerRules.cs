// Stand-in for the video management server's client SDK (Dranetia.Serenity): ISerRules.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerRules
    {
    }
}
