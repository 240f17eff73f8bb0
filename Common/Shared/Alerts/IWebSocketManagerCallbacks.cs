using System.Threading.Tasks;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.Shared.Alerts
{
    /// <summary>
    /// Hears a system's event connection: when it is up, and each event that arrives on it.
    /// </summary>
    public interface IWebSocketManagerCallbacks
    {
        Task WebSocketConnectionEstablished(WebSocketManager sender);

        Task WebSocketEventReceived(WebSocketManager sender, ISerEvent serEvent);
    }
}
