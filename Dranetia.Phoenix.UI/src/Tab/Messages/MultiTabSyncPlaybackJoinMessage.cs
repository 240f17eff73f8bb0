/*
 * A messenger message that carries its sender and a settable Handled flag for receivers to mark it
 * as acted on.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Tab.Messages
{
    public class MultiTabSyncPlaybackJoinMessage : MessageBase
    {
        public MultiTabSyncPlaybackJoinMessage(object sender) : base(sender)
        {
        }

        public bool Handled { get; set; }
    }
}
