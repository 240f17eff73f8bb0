/*
 * MvvmLight message carrying the event reporting a device as online. The event is set once in the
 * constructor.
 */
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Alerts.Messages
{
    public class DeviceOnlineMessage : MessageBase
    {
        public ISerEvent SerEvent { get; private set; }

        public DeviceOnlineMessage(ISerEvent serEvent)
        {
            SerEvent = serEvent;
        }
    }
}
