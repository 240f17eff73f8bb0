// Stand-in for the video management server's client SDK (Dranetia.Serenity): ISerMembers.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerMembers
    {
    }
}
