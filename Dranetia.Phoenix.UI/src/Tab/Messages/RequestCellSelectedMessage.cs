using System;
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Tab.Messages
{
    /// <summary>
    /// Message to initiate a cell selected method on a workspace.
    /// </summary>
    public class RequestCellSelectedMessage : MessageBase
    {
        /// <summary>
        /// Identifies the cell to select by its id and not by a reference.
        /// </summary>
        public RequestCellSelectedMessage(Guid cellId)
        {
            CellId = cellId;
        }

        /// <summary>
        /// The id is settable after construction.
        /// </summary>
        public Guid CellId { get; set; }
    }
}
