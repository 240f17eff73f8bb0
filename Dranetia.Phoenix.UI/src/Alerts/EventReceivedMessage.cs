using GalaSoft.MvvmLight.Messaging;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Alerts
{
    /// <summary>
    /// This carries one event through the messenger; a receiver sets IsHandled so later receivers
    /// can skip the event.
    /// </summary>
    public class EventReceivedMessage : MessageBase
    {
        /// <summary>
        /// Provides a way to get the event being sent.
        /// </summary>
        public ISerEvent SerEvent { get; private set; }

        /// <summary>
        /// Provides a way to get or set whether or not the event message has been handled.
        /// </summary>
		public bool IsHandled { get; set; }

        public EventReceivedMessage(ISerEvent serEvent)
        {
            SerEvent = serEvent;
        }
    }
}
