using System.Collections.Generic;

using Dranetia.Phoenix.Common.Model;

namespace Dranetia.Phoenix.UI.Messages
{
    /// <summary>
    /// Positions list starts empty, not null, though the setter may replace it with null.
    /// </summary>
    public class MonitorPositionsChangedMessage : GalaSoft.MvvmLight.Messaging.MessageBase
    {
        public IList<MonitorPositionModel> CurrentMonitorPositions
        {
            get { return _currentMonitorPositions; }
            set { _currentMonitorPositions = value; }
        }

        private IList<MonitorPositionModel> _currentMonitorPositions =
           new List<MonitorPositionModel>();

        /// <summary>
        /// True if this message was caused by a selection change on a monitor attached to this client,
        /// False if it was caused by a streaming selection change from another client.
        /// </summary>
        public bool IsChangeFromMySystem { get; }

        /// <summary>
        /// Monitor wall ID this message is for
        /// </summary>
        public string MonitorWallId { get; }

        /// <summary>
        /// Positions are filled after construction through CurrentMonitorPositions.
        /// </summary>
        public MonitorPositionsChangedMessage( bool isChangeFromMySystem, string monitorWallId )
        {
            IsChangeFromMySystem = isChangeFromMySystem;
            MonitorWallId = monitorWallId;
        }
    }
}
