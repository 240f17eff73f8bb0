using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Alerts.Messages
{
    /// <summary>
    /// Reports a change to a data source's name, its number or both. The constructor chosen sets
    /// HasNameChanged and HasNumberChanged. Receivers use these flags to tell which fields carry
    /// new values and which are null placeholders.
    /// </summary>
    public class DataSourceModifiedMessage : MessageBase
    {
        public string DataSourceID { get; private set; }
        public string DataSourceName { get; private set; }
        public int? DataSourceNumber { get; private set; }

        public bool HasNameChanged { get; private set; }

        public bool HasNumberChanged { get; private set; }

        public DataSourceModifiedMessage(string dataSourceID, string name)
        {
            DataSourceID = dataSourceID;
            DataSourceName = name;
            DataSourceNumber = null;
            HasNameChanged = true;
            HasNumberChanged = false;
        }

        /// <summary>
        /// A null number is still flagged as changed, so receivers must check HasNumberChanged to
        /// tell a cleared number from an unchanged one.
        /// </summary>
        public DataSourceModifiedMessage(string dataSourceID, int? number)
        {
            DataSourceID = dataSourceID;
            DataSourceNumber = number;
            DataSourceName = null;
            HasNumberChanged = true;
            HasNameChanged = false;
        }

        /// <summary>
        /// Both flags are set even if only one value differs from what the receiver holds.
        /// </summary>
        public DataSourceModifiedMessage(string dataSourceID, string name, int? number)
        {
            DataSourceID = dataSourceID;
            DataSourceName = name;
            DataSourceNumber = number;
            HasNameChanged = true;
            HasNumberChanged = true;
        }
    }
}
