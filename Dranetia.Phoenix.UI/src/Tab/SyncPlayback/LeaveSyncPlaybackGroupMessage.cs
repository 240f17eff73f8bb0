/*
 * Messenger message asking for a playback cell to leave a sync playback group.
 * BackupSyncplaybackState defaults to true and Callback defaults to null, so callers may pass only
 * the cell.
 */
using Dranetia.Phoenix.UI.Cell;
using GalaSoft.MvvmLight.Messaging;
using System;

namespace Dranetia.Phoenix.UI.Tab.SyncPlayback
{
    public class LeaveSyncPlaybackGroupMessage : MessageBase
    {
        public ICanDoPlayback VideoCellViewModel { set; get; }
        public Action Callback { get; }
        public bool BackupSyncplaybackState { get; set; }

        public LeaveSyncPlaybackGroupMessage(ICanDoPlayback viewModel, bool backupSyncplaybackState = true, Action callback = null)
        {
            VideoCellViewModel = viewModel;
            BackupSyncplaybackState = backupSyncplaybackState;
            Callback = callback;
        }
    }

}
