/*
 * MvvmLight message carrying the event for a system member going offline. The get-only property
 * makes it immutable after construction.
 */
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Alerts.Messages
{
    public class SystemMemberOfflineMessage : MessageBase
    {
        public ISerEvent SerEvent { get; }

        public SystemMemberOfflineMessage(ISerEvent serEvent)
        {
            SerEvent = serEvent;
        }
    }
}
