using Dranetia.Phoenix.UI.Cell;
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Tab.Messages
{
    /// <summary>
    /// Messages the system that a cell has become maximized or restored from maximization.
    /// </summary>
    public class CellMaximizedChangeMessage : MessageBase
    {
        /// <summary>
        /// Gets a value indicating whether a cell has become maximized or restored from maximization.
        /// </summary>
        public bool IsMaximized { get; private set; }

        /// <summary>
        /// true when a cell became maximized, false when it was restored.
        /// </summary>
        public CellMaximizedChangeMessage(bool isMaximized)
        {
            IsMaximized = isMaximized;
        }
    }
}
