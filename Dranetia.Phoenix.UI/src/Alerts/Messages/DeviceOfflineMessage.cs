/*
 * MvvmLight message carrying the event reporting a device as offline. The event is set once in the
 * constructor.
 */
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Alerts.Messages
{
    public class DeviceOfflineMessage : MessageBase
    {
        public ISerEvent SerEvent { get; private set; }

        public DeviceOfflineMessage(ISerEvent serEvent)
        {
            SerEvent = serEvent;
        }
    }
}
