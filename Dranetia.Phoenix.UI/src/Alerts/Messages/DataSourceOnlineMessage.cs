using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Alerts.Messages
{
    /// <summary>
    /// Message sent when a datasource comes online, as received over SerEvent from SC
    /// </summary>
    public class DataSourceOnlineMessage : MessageBase
    {
        /// <summary>
        /// ID of the data source that came online.
        /// </summary>
        public string DataSourceID { get; private set; }

        public DataSourceOnlineMessage(string dataSourceID)
        {
            DataSourceID = dataSourceID;
        }
    }
}
