using GalaSoft.MvvmLight.Messaging;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Alerts.Messages
{
    /// <summary>
    /// Message sent to request the current status for external Alarm Inputs
    /// within the Event Viewer, as received over SerEvent from SC.
    ///
    /// Both SystemConfigAlertSource and SerEventDataInterface must register
    /// this message and reply accordingly when it is issued.
    /// </summary>
    public class AlarmStatusRequestMessage : MessageBase
    {
        public ISerDataSource DataSource { get; private set; }

        /// <summary>
        /// A null data source is the default when no particular data source is named.
        /// </summary>
        public AlarmStatusRequestMessage(ISerDataSource dataSource = null)
        {
            DataSource = dataSource;
        }
    }
}
