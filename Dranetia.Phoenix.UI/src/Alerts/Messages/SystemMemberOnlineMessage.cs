/*
 * MvvmLight message carrying the event for a system member coming online. The get-only property
 * makes it immutable after construction.
 */
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Alerts.Messages
{
    public class SystemMemberOnlineMessage : MessageBase
    {
        public ISerEvent SerEvent { get; }

        public SystemMemberOnlineMessage(ISerEvent serEvent)
        {
            SerEvent = serEvent;
        }
    }
}
