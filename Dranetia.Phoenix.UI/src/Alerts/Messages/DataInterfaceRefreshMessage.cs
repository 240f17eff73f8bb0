/*
 * MvvmLight message naming the data source IDs to refresh. The set is stored by reference as
 * passed, so receivers see the sender's set itself.
 */
using System.Collections.Generic;
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Alerts.Messages
{
    public class DataInterfaceRefreshMessage : MessageBase
    {
        public ISet<string> DataSourceIDs { get; }

        public DataInterfaceRefreshMessage(ISet<string> dataSourceIDs)
        {
            DataSourceIDs = dataSourceIDs;
        }
    }
}
