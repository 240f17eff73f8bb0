/*
 * An immutable MVVM Light message that reports one data source's alarm status: its identifiers,
 * alarm and alert counts, the alarm list, a new-status flag, a status model and the request
 * message it answers. Every property is set once in the constructor. AlarmCount and AlertCount are
 * stored exactly as passed and are never computed from Alarms, so callers must keep them
 * consistent.
 */
using System.Collections.Generic;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.UI.Alerts.Messages;

namespace Dranetia.Phoenix.UI.Alerts
{
    public class AlarmStatusMessage : MessageBase
    {
        public string DataSourceID { get; private set; }

        public string SystemID { get; private set; }

        public int AlarmCount { get; private set; }

        public List<IAlert> Alarms { get; private set; }

        public int AlertCount { get; private set; }

        public bool IsNew { get; private set; }

        public AlarmStatusRequestMessage RequestMessage { get; private set; }

        public DataSourceAlertStatusModel AlertStatus { get; private set; }

        public AlarmStatusMessage(string dataSourceID, string systemID, int alarmCount,List<IAlert> alarms, int alertCount, bool isNew, DataSourceAlertStatusModel alertStatus, AlarmStatusRequestMessage requestMessage)
        {
            DataSourceID = dataSourceID;
            SystemID = systemID;
            AlarmCount = alarmCount;
            Alarms = alarms;
            AlertCount = alertCount;
            IsNew = isNew;
            RequestMessage = requestMessage;
            AlertStatus = alertStatus;
        }
    }
}
