/*
 * Handles a single incoming client push event and returns a bool result.
 */
using Dranetia.Serenity.Interfaces;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.ClientPush
{
    public interface IClientPushManager
    {
        Task<bool> HandleClientPushEvent(ISerEvent evnt);
    }
}
