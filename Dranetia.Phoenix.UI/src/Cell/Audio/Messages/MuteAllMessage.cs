using System;

namespace Dranetia.Phoenix.UI.Cell.Audio.Messages
{
    /// <summary>
    /// Message to mute all cells. Sender will be unmuted and others will be muted
    /// </summary>
    public class MuteAllMessage
    {
        /// <summary>
        /// Instantiates a new <see cref="MuteAllMessage"/>
        /// </summary>
        public MuteAllMessage(Guid senderId)
        {
            // Receivers compare this id with their cell id to decide whether to unmute or mute.
            SenderId = senderId;
        }

        /// <summary>
        /// Guid of audio sender guid
        /// </summary>
        public Guid SenderId { get; set; }
    }
}
