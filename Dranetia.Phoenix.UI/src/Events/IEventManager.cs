/*
 * Handles incoming Serenity events and also receives web socket callbacks.
 */
using Dranetia.Phoenix.Shared.Alerts;
using Dranetia.Serenity.Interfaces;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Events
{
    public interface IEventManager : IWebSocketManagerCallbacks
    {
        Task HandleEvent(ISerEvent evnt);
    }
}
