using GalaSoft.MvvmLight.Messaging;

using Dranetia.Phoenix.UI.Tab;

namespace Dranetia.Phoenix.UI.Messages
{
    /// <summary>
    /// Asks a monitor on the wall to show a tab's cell maximized, or reset when CellIndex is null.
    /// </summary>
    internal class UpdateMonitorMaximizedCellMessage : MessageBase
    {
        /// <summary>
        /// Reference to the TabViewModel for the Tab containing the Video Cell
        /// that needs to be updated on the Monitor Wall.
        /// </summary>
        public TabViewModel TabViewModel { get; }

        /// <summary>
        /// Reference to the Index of the Video Cell that needs to be updated.
        /// May be null, in which case there is no Video Cell displayed on the
        /// Monitor Wall, so the Monitor Wall will be set to it's default settings.
        /// </summary>
        public int? CellIndex { get; }

        /// <summary>
        /// The Monitor on the Monitor Wall to update.
        /// </summary>
        public int MonitorNumber { get; }

        /// <summary>
        /// No argument is validated; tabViewModel may be null.
        /// </summary>
        public UpdateMonitorMaximizedCellMessage(
           TabViewModel tabViewModel,
           int monitorNumber,
           int? cellIndex)
        {
            TabViewModel = tabViewModel;
            MonitorNumber = monitorNumber;
            CellIndex = cellIndex;
        }
    }
}
