using GalaSoft.MvvmLight.Messaging;

using Dranetia.Phoenix.Common.Model;

namespace Dranetia.Phoenix.UI.Messages
{
    /// <summary>
    /// Add/remove notice for a monitor wall on a system. AddedMonitorWallModel is null unless the
    /// caller passes one, including on removal.
    /// </summary>
    public class MonitorWallAddRemoveMessage : GalaSoft.MvvmLight.Messaging.MessageBase
    {
        public bool IsAdded { get; }
        public string SystemId { get; }
        public string MonitorWallId { get; }

        /// <summary>
        /// The MonitorWallModel if monitor wall added back after a page of monitors were added.
        /// </summary>
        public MonitorWallModel AddedMonitorWallModel { get; }

        public MonitorWallAddRemoveMessage(bool added, string systemId, string monitorWallId,
            MonitorWallModel addedMonitorWallModel = null)
        {
            IsAdded = added;
            SystemId = systemId;
            MonitorWallId = monitorWallId;
            AddedMonitorWallModel = addedMonitorWallModel;
        }
    }
}
