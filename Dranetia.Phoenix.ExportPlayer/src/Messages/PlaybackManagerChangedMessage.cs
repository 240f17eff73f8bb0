/*
 * Messenger payload with no data; only its type tells subscribers that the playback manager
 * changed.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.ExportPlayer.Messages
{
    public class PlaybackManagerChangedMessage : MessageBase
    {
        public PlaybackManagerChangedMessage() { }
    }
}
