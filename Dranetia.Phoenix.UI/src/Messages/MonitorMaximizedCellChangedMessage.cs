/*
 * An immutable pair of a monitor id and a nullable cell index, both set in the constructor; the
 * class derives from no base type.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Messages
{
    internal class MonitorMaximizedCellChangedMessage
    {
        public string MonitorId { get; }
        public int? CellIdx { get; }
        public MonitorMaximizedCellChangedMessage(string monitorId, int? cellIdx)
        {
            MonitorId = monitorId;
            CellIdx = cellIdx;
        }
    }
}
