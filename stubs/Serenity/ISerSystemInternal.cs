// Stand-in for the video management server's client SDK (Dranetia.Serenity): a system with the members the SDK keeps for itself.
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity
{
    public interface ISerSystemInternal : ISerSystem
    {
    }
}
