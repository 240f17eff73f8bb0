/*
 * Extends IPlaybackManager with a sync group of playback items. Items can join one at a time or as
 * a list, and they leave one at a time. It adds switches for sync, multi-tab sync and auto-sync, a
 * sync playback bar that can be hidden, and a notification model that two methods show and hide. A
 * backup and restore pair handles ISerPlaybackState. SyncPlaybackGroupChanged passes the group as
 * a read-only list, and FireSyncPlaybackGroupChangedEvent is declared to raise it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Events;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Tab.SyncPlayback.Notification;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Playback.Managers
{
    public interface ISyncPlaybackManager : IPlaybackManager, IDisposable
    {
        IReadOnlyList<ICanDoPlayback> SyncPlaybackGroup { get; }
        bool IsSyncModeEnabled { get; }
        bool IsMultiTabSyncModeEnabled { get; set; }
        bool HasMultiTabSyncPermission { get; set; }
        bool IsAutoSyncModeEnabled { get; set; }
        bool IsSyncPlaybackBarEnabled { get; }
        bool IsSyncPlaybackBarHidden { get; set; }
        bool IsInFullScreen { get; set; }
        SyncPlaybackNotificationModel SyncPlaybackNotification { get; set; }
        void DisplayNotification(string notificationMessage, string notificationTooltip);
        void HideNotification();
        Task JoinSyncPlaybackGroup(ICanDoPlayback videoCellViewModel);
        Task JoinSyncPlaybackGroup(IList<ICanDoPlayback> videoCellViewModels);
        /// <summary>
        /// clearCellInfoBackup and backupSyncPlaybackState both default to true.
        /// </summary>
        void LeaveSyncPlaybackGroup(ICanDoPlayback videoCellViewModel, bool clearCellInfoBackup = true, bool backupSyncPlaybackState = true);
        bool IsMemberOfSyncPlaybackGroup(ICanDoPlayback videoCellViewModel);
        void StopSyncPlayback();
        ISerPlaybackState SyncPlaybackState { get; set; }
        /// <summary>
        /// overridePreviousSyncPlaybackState defaults to false.
        /// </summary>
        void BackupSyncPlaybackState(bool overridePreviousSyncPlaybackState = false);
        Task<bool> RestoreSyncPlaybackStateAsync();
        event SyncPlaybackGroupChangedHandler SyncPlaybackGroupChanged;
        event EventHandler<EventArgs<ISerPlaybackState>> SyncPlaybackCommandExecuted;
        void FireSyncPlaybackGroupChangedEvent();
        bool AllowRestorePlaybackState { get; set; }
        PlayParameter GetSyncPlayParameter();
    }
}
