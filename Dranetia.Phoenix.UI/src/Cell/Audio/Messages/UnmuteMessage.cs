using GalaSoft.MvvmLight.Messaging;
using System;

namespace Dranetia.Phoenix.UI.Cell.Audio.Messages
{
    /// <summary>
    /// Message to notify that the cell is unmuted
    /// </summary>
    public class UnmuteMessage : MessageBase
    {
        /// <summary>
        /// Instantiates a new <see cref="UnmuteMessage"/>
        /// </summary>
        public UnmuteMessage(Guid cellId)
        {
            // Sent after the player is unmuted and the cell's IsMuted is set to false.
            CellId = cellId;
        }

        /// <summary>
        /// Guid of cell
        /// </summary>
        public Guid CellId { get; set; }
    }
}
