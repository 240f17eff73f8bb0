using GalaSoft.MvvmLight.Messaging;

using Dranetia.Phoenix.Common.Model;

namespace Dranetia.Phoenix.UI.Messages
{
    /// <summary>
    /// Internal Message Bus Message representing an update made to a single Monitor.
    /// </summary>
    internal class MonitorUpdatedMessage : MessageBase
    {
        /// <summary>
        /// Carries the change for one monitor; null is not rejected.
        /// </summary>
        public MonitorModifiedModel MonitorModified { get; }

        public MonitorUpdatedMessage(
           MonitorModifiedModel monitorModified )
        {
            MonitorModified = monitorModified;
        }
    }
}
