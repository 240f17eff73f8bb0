using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Alerts.Messages
{
    /// <summary>
    /// Message sent when a datasource goes offline, as received over SerEvent from SC
    /// </summary>
    public class DataSourceOfflineMessage : MessageBase
    {
        /// <summary>
        /// ID of the data source that went offline.
        /// </summary>
        public string DataSourceID { get; private set; }

        public DataSourceOfflineMessage(string dataSourceID)
        {
            DataSourceID = dataSourceID;
        }
    }
}
