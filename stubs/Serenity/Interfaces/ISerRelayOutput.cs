// Stand-in for the video management server's client SDK (Dranetia.Serenity): a relay output of a device.
using System.Threading.Tasks;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerRelayOutput
    {
        string Id { get; }
        string Name { get; }
        Task<bool> ActivateRelayAsync();
        Task<bool> DeactivateRelayAsync();
    }
}
