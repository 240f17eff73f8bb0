using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Alerts.Messages
{
    /// <summary>
    /// Unlike its sibling messages, this does not derive from MessageBase. It pairs a data source
    /// ID with its event.
    /// </summary>
    public class DataSourceRelatedEventReceivedMessage
    {
        /// <summary>
        /// The event that has data sourced information in it
        /// </summary>
        public ISerEvent SerEvent { get; private set; }
        /// <summary>
        /// The id of the data source (device)
        /// </summary>
        public string DataSourceId { get; private set; }

        public DataSourceRelatedEventReceivedMessage(string dataSourceId, ISerEvent serEvent)
        {
            DataSourceId = dataSourceId;
            SerEvent = serEvent;
        }
    }
}
