/*
 * Carries sync playback group membership across a cell swap in two phases. RegisterSwapRequest
 * runs before the swap. For each video cell with sync playback triggered, it saves the group key
 * and playback state, takes the cell out of its group, and queues a join request for the other
 * cell. As a result, membership follows the grid position, not the cell. RunSwapRequest runs later
 * for a cell: it applies and removes that cell's queued request and notifies the group. The
 * pending list is shared between the two calls, so a queued request stays until RunSwapRequest is
 * called with that exact cell.
 */
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Tab.Messages;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Serenity.Interfaces.Custom;
using System.Collections.Generic;
using System.Linq;

namespace Dranetia.Phoenix.UI.Tab.SyncPlayback
{
    public class SyncGroupSwapManager : ICellSwapManager
    {
        private readonly IPlaybackManagerFactory _playbackManagerFactory;
        /// <summary>
        /// Entries are matched by cell reference and stay queued until RunSwapRequest sees that
        /// cell.
        /// </summary>
        private readonly List<SwapSyncGroupRequest> syncRequestList = new List<SwapSyncGroupRequest>();

        public SyncGroupSwapManager(IPlaybackManagerFactory playbackManagerFactory)
        {
            _playbackManagerFactory = playbackManagerFactory;
        }

        public void RegisterSwapRequest(SwapCellRequest request)
        {
            // TargetCell being removed
            var isTargetCellSyncTriggered = false;
            ISerPlaybackState targetCellPlaybackState = null;
            PlayParameter targetCellPlayParameter = null;
            // The empty key and null state are used only if the target cell had sync triggered.
            var targetCellPlaybackManagerKey = string.Empty;
            var targetCellVideoCell = request.TargetCell as VideoCellViewModelBase;
            if (targetCellVideoCell != null)
            {
                // Key, state and play parameters are read before leaving, because after leaving the
                // cell's manager may no longer refer to that group.
                isTargetCellSyncTriggered = targetCellVideoCell.CellPlaybackHelper.HasSyncPlaybackTriggered();
                if (isTargetCellSyncTriggered)
                {
                    // back its playback state before swap
                    targetCellPlaybackManagerKey = targetCellVideoCell.SyncPlaybackManager.Key;
                    targetCellPlaybackState = targetCellVideoCell.SyncPlaybackManager.GetPlaybackState();
                    targetCellPlayParameter = targetCellVideoCell.SyncPlaybackManager.GetSyncPlayParameter();
                    // The cell leaves its group now, so the other cell can take that group over
                    // after the swap.
                    targetCellVideoCell.SyncPlaybackManager.LeaveSyncPlaybackGroup(
                        targetCellVideoCell, clearCellInfoBackup: false);
                }
            }
            
            // SourceCell being moved
            var isSourceCellSyncTriggered = false;
            ISerPlaybackState sourceCellPlaybackState = null;
            var sourceCellPlaybackManagerKey = string.Empty;
            var sourceCellVideoCell = request.SourceCell as VideoCellViewModelBase;
            if (sourceCellVideoCell != null)
            {
                isSourceCellSyncTriggered = sourceCellVideoCell.CellPlaybackHelper.HasSyncPlaybackTriggered();
                if (isSourceCellSyncTriggered)
                {
                    // back its playback state before swap
                    sourceCellPlaybackManagerKey = sourceCellVideoCell.SyncPlaybackManager.Key;
                    sourceCellPlaybackState = sourceCellVideoCell.SyncPlaybackManager.GetPlaybackState();
                    // Same capture-then-leave order as the target cell. The source's play
                    // parameter is not read.
                    sourceCellVideoCell.SyncPlaybackManager.LeaveSyncPlaybackGroup(
                        sourceCellVideoCell, clearCellInfoBackup: false);
                }
            }

            // Cross assignment, worked through: if the source is in group A and the target is in
            // group B, the source is queued to join B and the target to join A. The source also
            // receives the target's play parameter, which was captured before the target left.
            if (sourceCellVideoCell != null && isTargetCellSyncTriggered)
            {
                var cellSwapSyncRequest = new SwapSyncGroupRequest(targetCellPlaybackManagerKey, targetCellPlaybackState, 
                sourceCellVideoCell, SwapSyncGroupRequestType.JoinSyncGroupRequest);
                syncRequestList.Add(cellSwapSyncRequest);

                sourceCellVideoCell.AddVideoPlayParameter = targetCellPlayParameter;
            }
           
            // Mirror case. If only one cell was synced, only one request is queued. If neither
            // cell is a synced video cell, nothing is queued.
            if (targetCellVideoCell != null && isSourceCellSyncTriggered)
            {
                var cellSwapSyncRequest = new SwapSyncGroupRequest(sourceCellPlaybackManagerKey, sourceCellPlaybackState,
                targetCellVideoCell, SwapSyncGroupRequestType.JoinSyncGroupRequest);
                syncRequestList.Add(cellSwapSyncRequest);
            }
            
        }

        public void RunSwapRequest(CellViewModelBase cell)
        {
            VideoCellViewModelBase videoCell = cell as VideoCellViewModelBase;
            if (videoCell != null)
            {
                // If two registrations queued requests for the same cell, the first is applied
                // here and the rest wait for later runs.
                SwapSyncGroupRequest request = syncRequestList.FirstOrDefault(r => ReferenceEquals(r.VideoCell, videoCell));
                if (request != null)
                {
                    // A key that yields no manager just discards the request.
                    var syncPlaybackManager = _playbackManagerFactory.Get(request.SyncPlaybackManagerKey,
                        PlaybackManagerType.SYNC_PLAYBACK);
                    if (syncPlaybackManager != null)
                    {
                        if (request.RequestType == SwapSyncGroupRequestType.JoinSyncGroupRequest)
                        {
                            // The saved state is restored after the join, when the cell is already
                            // in the group.
                            syncPlaybackManager.JoinSyncPlaybackGroup(videoCell);
                            syncPlaybackManager.RestorePlaybackState(request.SyncPlaybackRecoveryState);
                        }
                        else if(request.RequestType == SwapSyncGroupRequestType.LeaveSyncGroupRequest)
                        {
                            syncPlaybackManager.LeaveSyncPlaybackGroup(videoCell, true);
                        }

                        // Sent with the manager as token, so only recipients registered for that
                        // manager's token receive it.
                        Messenger.Default.Send(new SyncPlaybackCellSwapMessage(), syncPlaybackManager);
                    }

                    // Removed whether or not a manager was found, so a request is applied at most
                    // once.
                    syncRequestList.Remove(request);
                }
            }

        }

    }
}
