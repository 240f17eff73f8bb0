/*
 * MvvmLight message that pairs an event with an alarm index. Both values are set once in the
 * constructor and are read-only afterwards.
 */
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Alerts.Messages
{
    public class AlarmIndexRelatedEventReceivedMessage : MessageBase
    {
        public ISerEvent SerEvent { get; private set; }

        /// <summary>
        /// The index from event's data_source_number property
        /// </summary>
        public int AlarmIndex { get; private set; }

        public AlarmIndexRelatedEventReceivedMessage(int alarmIndex, ISerEvent serEvent)
        {
            AlarmIndex = alarmIndex;
            SerEvent = serEvent;
        }
    }
}
