/*
 * Pending sync-group action for one video cell, queued by SyncGroupSwapManager during a cell swap
 * and applied later when that cell is processed.
 */
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Tab.SyncPlayback
{
    public class SwapSyncGroupRequest
    {
        public SwapSyncGroupRequest(string syncPlaybackManagerKey, ISerPlaybackState syncPlaybackRecoveryState, VideoCellViewModelBase videoCell, SwapSyncGroupRequestType requestType)
        {
            SyncPlaybackManagerKey = syncPlaybackManagerKey;
            SyncPlaybackRecoveryState = syncPlaybackRecoveryState;
            VideoCell = videoCell;
            RequestType = requestType;
        }

        /// <summary>
        /// Key handed to the playback manager factory to find the sync manager the cell should join
        /// or leave.
        /// </summary>
        public string SyncPlaybackManagerKey { get; set; }
        /// <summary>
        /// Playback state saved from the group before the swap and restored after a join.
        /// </summary>
        public ISerPlaybackState SyncPlaybackRecoveryState { get; set; }
        public VideoCellViewModelBase VideoCell { get; set; }

        public SwapSyncGroupRequestType RequestType { get; set; }
    }
}
