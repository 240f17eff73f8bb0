// Stand-in for the video management server's client SDK (Dranetia.Serenity): ISerRule.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerRule
    {
    }
}
