using GalaSoft.MvvmLight.Messaging;
using System;

namespace Dranetia.Phoenix.UI.Cell.Audio.Messages
{
    /// <summary>
    /// Message to notify that the cell is muted
    /// </summary>
    public class MuteMessage : MessageBase
    {
        /// <summary>
        /// Instantiates a new <see cref="MuteMessage"/>
        /// </summary>
        public MuteMessage(Guid cellId)
        {
            // Sent after the player is muted and the cell's IsMuted is set to true.
            CellId = cellId;
        }

        /// <summary>
        /// Guid of cell
        /// </summary>
        public Guid CellId { get; set; }
    }
}
