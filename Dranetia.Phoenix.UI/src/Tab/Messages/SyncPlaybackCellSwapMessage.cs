using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Tab.Messages
{
    /// <summary>
    /// Message that signals a change that the system has has reordered its cell lists while in
    /// sync playback meaning that the cell position visibility may be stale.
    /// </summary>
    public class SyncPlaybackCellSwapMessage : MessageBase
    {
    }
}
