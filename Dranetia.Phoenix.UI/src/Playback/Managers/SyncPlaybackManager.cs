/*
 * Coordinates a group of playback items so they go live, pause or play together under one manager.
 * Joining sets an item's own manager out of control, writes backup state into video cells, starts
 * a GapMonitor, adds the item to PlaybackGroup, raises the group-changed event and then sends a
 * live, pause or play command. Leaving reverses these steps, and an empty group triggers
 * StopSyncPlayback, which resets sync mode and speed. Group size is capped at MAX_STREAMS, and
 * per-speed limits gate speed changes. PlaybackGroup, the gap monitor map and SyncPlaybackState
 * are the shared state.
 */
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Playback;
using Dranetia.Phoenix.Common.Playback.Managers;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.DataTypes.Extensions;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Playback.Managers.PlaybackRequests;
using Dranetia.Phoenix.UI.Properties;
using Dranetia.Phoenix.UI.Tab.SyncPlayback;
using Dranetia.Phoenix.UI.Tab.SyncPlayback.Notification;
using Dranetia.Phoenix.UI.Tucson;
using Dranetia.Phoenix.UI.Tucson.Properties;
using Dranetia.Serenity.Interfaces.Custom;
using NodaTime.Extensions;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Playback.Managers
{
    /// <summary>
    /// Owner of the Synced Playback implementations.
    /// </summary>
    public class SyncPlaybackManager : PlaybackManagerBase, ISyncPlaybackManager
    {
        /// <summary>
        /// Hard cap on group size, and the stream limit for any speed whose absolute value is not
        /// 16, 32, 64 or 128.
        /// </summary>
        public static readonly int MAX_STREAMS = 25;

        private readonly ISchedulerFactory _schedulerFactory;
        /// <summary>
        /// One GapMonitor per member, created on join and disposed on leave, stop or dispose;
        /// TryAdd ignores a second monitor for the same item.
        /// </summary>
        private readonly ConcurrentDictionary<ICanDoPlayback, GapMonitor> _gapMonitors;
        protected readonly IClipManager _clipManager;

        /// <summary>
        /// Created lazily by SyncPlaybackGroup and not reset anywhere in this class.
        /// </summary>
        protected IReadOnlyList<ICanDoPlayback> _syncPlaybackGroup;


        private bool _isSyncModeEnabled;
        private bool _isAutoSyncModeEnabled;
        private bool _isInFullScreen;
        private SyncPlaybackNotificationModel _syncPlaybackNotification;
        private bool _isSyncPlaybackBarHidden;
        private bool _isMultiTabSyncModeEnabled;
        private bool _hasMultiTabSyncPermission = true;

        protected readonly MultiTabSyncHelper _multiTabSyncHelper;

        public SyncPlaybackManager(IPlaybackScrubberViewModel scrubberViewModel, IClipManager clipManager, ISchedulerFactory schedulerFactory)
            : base(scrubberViewModel, schedulerFactory)
        {
            _schedulerFactory = schedulerFactory;
            _gapMonitors = new ConcurrentDictionary<ICanDoPlayback, GapMonitor>();
            ScrubberViewModel.AlwaysShowKnobTooltip = true;
            ScrubberViewModel.StayExpanded = true;
            ScrubberViewModel.IsThumbnailTooltipEnabled = false;
            _clipManager = clipManager;
            // The helper receives this manager and is disposed along with it in Dispose.
            _multiTabSyncHelper = new MultiTabSyncHelper(this);
        }

        /// <summary>
        /// The sync manager always reports being in control; joins set each member's own manager to
        /// false and leaving sets it back to true.
        /// </summary>
        public override bool IsInControl => true;

        public override string Key { get; set; }

        public IReadOnlyList<ICanDoPlayback> SyncPlaybackGroup
        {
            get
            {
                // ReadOnlyCollection wraps the list rather than copying it, so the wrapper
                // reflects later Add and Remove calls as long as PlaybackGroup keeps returning the
                // same list.
                if (_syncPlaybackGroup == null)
                {
                    _syncPlaybackGroup = new ReadOnlyCollection<ICanDoPlayback>(PlaybackGroup);
                }

                return _syncPlaybackGroup;
            }
        }

        public event SyncPlaybackGroupChangedHandler SyncPlaybackGroupChanged;

        public event EventHandler<Common.Events.EventArgs<Serenity.Interfaces.Custom.ISerPlaybackState>> SyncPlaybackCommandExecuted;

        /// <summary>
        /// Set true by joins and false only by StopSyncPlayback; each change also re-notifies the
        /// bar state.
        /// </summary>
        public bool IsSyncModeEnabled
        {
            get => _isSyncModeEnabled;
            private set
            {
                if (_isSyncModeEnabled != value)
                {
                    _isSyncModeEnabled = value;
                    RaisePropertyChanged(() => IsSyncModeEnabled);
                    RaisePropertyChanged(() => IsSyncPlaybackBarEnabled);
                }
            }
        }

        /// <summary>
        /// Decides whether a first single-item join goes live and whether the bar shows outside
        /// full screen.
        /// </summary>
        public bool IsAutoSyncModeEnabled
        {
            get => _isAutoSyncModeEnabled;
            set
            {
                if (_isAutoSyncModeEnabled != value)
                {
                    _isAutoSyncModeEnabled = value;
                    RaisePropertyChanged(() => IsAutoSyncModeEnabled);
                    RaisePropertyChanged(() => IsSyncPlaybackBarEnabled);
                }
            }
        }

        public bool IsSyncPlaybackBarEnabled
        {
            // Hidden always wins. Otherwise sync mode plus full screen shows the bar even with
            // auto sync on; outside full screen the bar shows only when sync is on and auto sync
            // is off. Example: sync on and auto on gives false when windowed and true in full
            // screen.
            get
            {
                if (IsSyncPlaybackBarHidden)
                {
                    return false;
                }

                if (IsSyncModeEnabled && IsInFullScreen)
                {
                    // Auto sync is enabled, but it is still a user override.
                    return true;
                }

                return IsSyncModeEnabled && !IsAutoSyncModeEnabled;
            }
        }

        public bool IsSyncPlaybackBarHidden
        {
            get => _isSyncPlaybackBarHidden;
            set
            {
                if (_isSyncPlaybackBarHidden != value)
                {
                    _isSyncPlaybackBarHidden = value;
                    RaisePropertyChanged(() => IsSyncPlaybackBarEnabled);
                }
            }
        }

        public bool IsInFullScreen
        {
            get => _isInFullScreen;
            set
            {
                // Unlike the other setters, this one raises change notifications even when the
                // value is unchanged.
                _isInFullScreen = value;

                RaisePropertyChanged(() => IsInFullScreen);
                RaisePropertyChanged(() => IsSyncPlaybackBarEnabled);
            }
        }

        public bool IsMultiTabSyncModeEnabled
        {
            get => _isMultiTabSyncModeEnabled;
            set
            {
                if (_isMultiTabSyncModeEnabled != value)
                {
                    _isMultiTabSyncModeEnabled = value;
                    // Only this property is notified; IsSyncPlaybackBarEnabled does not depend on
                    // it.
                    NotifyPropertyChanged("IsMultiTabSyncModeEnabled");
                }
            }
        }

        public bool HasMultiTabSyncPermission
        {
            get => _hasMultiTabSyncPermission;
            set
            {
                if (_hasMultiTabSyncPermission != value)
                {
                    _hasMultiTabSyncPermission = value;
                    RaisePropertyChanged(() => HasMultiTabSyncPermission);
                }
            }
        }

        /// <summary>
        /// Adds one item to the group and brings it in step with the group's mode: live, paused, or
        /// playing at Speed. A null item or an existing member returns early, and a group already
        /// holding MAX_STREAMS returns before anything is added.
        /// </summary>
        public async Task JoinSyncPlaybackGroup(ICanDoPlayback syncPlaybackItem)
        {
            if (syncPlaybackItem == null)
            {
                return;
            }

            // Runs before the membership check, so an item that is already a member is also left
            // out of control.
            syncPlaybackItem.PlaybackManager.IsInControl = false;

            if (IsMemberOfSyncPlaybackGroup(syncPlaybackItem))
            {
                return;
            }
             
            // Example: 12 members at 32x with a 32x limit of 12 gives 13 > 12, so one speed step
            // is attempted unless the mode is Live. The overridden step checks the limit against
            // the current count of 12, before the new item is added, and may refuse.
            var streamsAfterJoin = PlaybackGroup.Count + 1;
            var maxStreamsForSpeed = GetMaxStreamsForSpeed(Speed);

            // Decrement Speed if max streams is reached.
            if (streamsAfterJoin > maxStreamsForSpeed
                && CurrentVcrMode != VcrMode.Live)
            {
                // Reverse speeds step with IncrementSpeed and forward speeds above 1 with
                // DecrementSpeed; speeds from 0 to 1 are left alone. Both go through the overrides
                // below, which refuse the step when the target speed's limit is below the group
                // count.
                if (Speed < 0)
                {
                    await IncrementSpeed(cycleAllPlaybackSpeeds: true);
                }
                else if (Speed > 1)
                {
                    await DecrementSpeed(cycleAllPlaybackSpeeds: true);
                }
            }


            // If this is the first stream we are joining and we are not coming from EnableAutoSync, EnableSyncMode will go live.
            // If this is the first stream we are joining and we are coming from EnableAutoSync, EnableSyncMode will NOT go live and continue with the current settings.
            bool enterIntoLive = SyncPlaybackGroup.Count == 0 && !IsAutoSyncModeEnabled;

            if (SyncPlaybackGroup.Count >= MAX_STREAMS)
            {
                return;
            }

            syncPlaybackItem.TucsonController?.JoinSyncPlaybackGroup();

            // Wait until the synced list is updated to begin sending commands.
            UpdateCellInfoBackup(syncPlaybackItem, true);
            // The gap monitor exists before the item enters PlaybackGroup, so the item is already
            // monitored by the time it receives commands.
            AddGapMonitor(syncPlaybackItem);
            PlaybackGroup.Add(syncPlaybackItem);

            IsSyncModeEnabled = true;
            FireSyncPlaybackGroupChangedEvent();

            // Update the synced stream before attempting to play.
            if (syncPlaybackItem is VideoCellViewModelBase videoViewModel && videoViewModel.DataSourceViewModel != null)
            {
                videoViewModel.DataSourceViewModel.SetClipRange(Range);
                // Keeps the cell's own playback state from before it joined, unless one is already
                // stored; the commands below then move the cell to the sync state.
                if (videoViewModel.CellInfo.SinglePlaybackState == null)
                {
                    videoViewModel.CellInfo.SinglePlaybackState = videoViewModel.PlaybackManager.GetPlaybackState();
                }
            }

            // VxOC with VMS does not disable controls until playback commands have been sent.
            try
            {
                // On a first join without auto sync, GetSyncPlayParameter reads the new member's
                // last requested parameter, or falls back to the manager's mode when it has no
                // controller. Live mode always goes live, Paused re-sends pause, and anything else
                // plays at Speed.
                if ((enterIntoLive && GetSyncPlayParameter().IsLive()) || CurrentVcrMode == VcrMode.Live)
                {
                    await GoLive(true);
                }
                else if (CurrentVcrMode == VcrMode.Paused)
                {
                    await Pause(true);
                }
                else
                {
                    await Play(Speed, true);
                }
            }
            catch (TaskCanceledException)
            {
                Log.Debug("JoinSyncPlaybackGroup - Playback command was cancelled.");
            }
        }

        /// <summary>
        /// Adds a list of items to the sync playback group and begins synchronizing them.
        /// </summary>
        /// <param name="syncPlaybackItems">List of items to synchronize.</param>
        public async Task JoinSyncPlaybackGroup(IList<ICanDoPlayback> syncPlaybackItems)
        {
            if (syncPlaybackItems == null)
            {
                return;
            }

            // Unlike the single-item overload, auto sync mode is not considered here: a batch
            // joining an empty group always goes live.
            bool enteringIntoLive = SyncPlaybackGroup.Count == 0;

            foreach (ICanDoPlayback syncPlaybackItem in syncPlaybackItems)
            {

                if (syncPlaybackItem == null)
                {
                    continue;
                }

                syncPlaybackItem.PlaybackManager.IsInControl = false;
                
                if (IsMemberOfSyncPlaybackGroup(syncPlaybackItem))
                {
                    continue;
                }

                if (SyncPlaybackGroup.Count >= MAX_STREAMS)
                {
                    // Stops adding; items added earlier in this call still get the change event
                    // and the playback command below.
                    break;
                }

                syncPlaybackItem.TucsonController?.JoinSyncPlaybackGroup();

                UpdateCellInfoBackup(syncPlaybackItem, true);
                AddGapMonitor(syncPlaybackItem);
                PlaybackGroup.Add(syncPlaybackItem);
                IsSyncModeEnabled = true;
            }

            // Raised once for the whole batch, even when every item was skipped.
            FireSyncPlaybackGroupChangedEvent();

            // VxOC with VMS does not disable controls until playback commands have been sent.
            if (enteringIntoLive || CurrentVcrMode == VcrMode.Live)
            {
                await GoLive(true);
            }
            else
            {
                await Play(Speed, true);
            }
        }

        /// <summary>
        /// Removes one item from the group and hands control back to its own manager. With the
        /// default flags, the group's state is backed up first and the leaving cell's backup is
        /// cleared.
        /// </summary>
        public void LeaveSyncPlaybackGroup(ICanDoPlayback syncPlaybackItem, 
            bool clearCellInfoBackup = true,
            bool backupSyncPlaybackState = true)
        {
            if (syncPlaybackItem == null)
            {
                return;
            }

            if (syncPlaybackItem.PlaybackManager != null)
            {
                syncPlaybackItem.PlaybackManager.IsInControl = true;
            }

            // To ensure the user is able to continue playback at the current speed/mode after removing from 
            // sync, back up the sync playback state to the manager.
            if (backupSyncPlaybackState)
            {
                // Runs before the item is removed, so a leaving member also receives the refreshed
                // backup; the clear below wipes it again when clearCellInfoBackup is true.
                BackupSyncPlaybackState(true);
            }

            // Clears the playback state stored in the CellInfoBackup. If stream is removed for any
            // reason other than scene change, then clear the backup to avoid stream resumption in the future.
            if (clearCellInfoBackup)
            {
                UpdateCellInfoBackup(syncPlaybackItem, false);
            }

            if (IsMemberOfSyncPlaybackGroup(syncPlaybackItem))
            {
                syncPlaybackItem.TucsonController?.LeaveSyncPlaybackGroup();

                RemoveGapMonitor(syncPlaybackItem);
                PlaybackGroup.Remove(syncPlaybackItem);
                FirePlaybackCommandFeedbackChangedEvent(PlaybackCommandFeedback.None);
                FireSyncPlaybackGroupChangedEvent();

                // Updated clips after removing from the synced group.
                syncPlaybackItem.RefreshClips();
            }

            // Also reached when the item was not a member, so calling this on an empty group still
            // runs StopSyncPlayback.
            if (PlaybackGroup.Count == 0)
            {
                StopSyncPlayback();
            }
        }

        public bool IsMemberOfSyncPlaybackGroup(ICanDoPlayback syncPlaybackItem)
        {
            if (syncPlaybackItem == null)
            {
                return false;
            }

            return PlaybackGroup.Contains(syncPlaybackItem);
        }

        /// <summary>
        /// Dissolves the whole group: each member is detached from its controller, loses its
        /// monitor and backup, and refreshes clips and frame stepping. The list is then emptied,
        /// and sync mode, multi-tab mode and speed are reset.
        /// </summary>
        public void StopSyncPlayback()
        {
            // The loop removes entries only from _gapMonitors, so PlaybackGroup is not modified
            // while it is enumerated; it is cleared afterward.
            foreach (ICanDoPlayback playback in PlaybackGroup)
            {
                RemoveGapMonitor(playback);
                playback.TucsonController?.LeaveSyncPlaybackGroup();

                UpdateCellInfoBackup(playback, false);

                // Updated clips after leaving the synced group.
                playback.RefreshClips();

                playback.PlaybackManager?.UpdateAllowFrameStepping();
            }

            PlaybackGroup.Clear();
            
            FireSyncPlaybackGroupChangedEvent();
            IsMultiTabSyncModeEnabled = false;
            IsSyncModeEnabled = false;
            Speed = 0;
        }

        public void FireSyncPlaybackGroupChangedEvent()
        {
            // Scrubber clips are refreshed only when at least one handler is subscribed.
            if (SyncPlaybackGroupChanged != null)
            {
                SyncPlaybackGroupChanged?.Invoke(SyncPlaybackGroup);
                ScrubberViewModel?.RefreshClips();
            }
        }

        public override void OnPlaybackCommandExecuting()
        {
            // The snapshot includes the multi-tab flag added by the GetPlaybackState override.
            var state = GetPlaybackState();

            SyncPlaybackCommandExecuted?.Invoke(this, new Common.Events.EventArgs<ISerPlaybackState>(state));
        }

        /// <summary>
        /// Sets speed without exceeding stream limits.
        /// </summary>
        public override async Task IncrementSpeed(bool includeFractionalSpeeds = false, bool giveUserFeedback = false, bool cycleAllPlaybackSpeeds = false)
        {
            // The next speed is looked up first and checked against the current group count; if
            // that speed's limit is exceeded, the call returns without changing speed.
            double desiredSpeed = await GetNextForwardSpeed(includeFractionalSpeeds, cycleAllPlaybackSpeeds);
            if (!CanIncrementSpeed(desiredSpeed))
            {
                await Task.FromResult(false);
                return;
            }

            await base.IncrementSpeed(includeFractionalSpeeds, giveUserFeedback, cycleAllPlaybackSpeeds);
        }

        public override async Task DecrementSpeed(bool includeFractionalSpeeds = false, bool giveUserFeedback = false, bool cycleAllPlaybackSpeeds = false)
        {
            double desiredSpeed = await GetNextReverseSpeed(includeFractionalSpeeds, cycleAllPlaybackSpeeds);
            // Uses the same stream-limit check as IncrementSpeed.
            if (!CanIncrementSpeed(desiredSpeed))
            {
                await Task.FromResult(false);
                return;
            }

            await base.DecrementSpeed(includeFractionalSpeeds, giveUserFeedback, cycleAllPlaybackSpeeds);
        }

        /// <summary>
        /// Shared sync backup, written to cells by joins and BackupSyncPlaybackState and cleared
        /// after a successful restore.
        /// </summary>
        public ISerPlaybackState SyncPlaybackState { get; set; }

        private void UpdateCellInfoBackup(ICanDoPlayback playbackItem, bool isInSync)
        {
            // Only video cells carry CellInfo; other playback items are ignored.
            if (playbackItem == null || !(playbackItem is VideoCellViewModelBase))
            {
                return;
            }

            VideoCellViewModelBase videoBase = (VideoCellViewModelBase)playbackItem;

            if (isInSync)
            {
                // Copies whatever SyncPlaybackState holds at this moment, which is null if no
                // backup has been taken yet.
                videoBase.CellInfo.SyncPlaybackState = SyncPlaybackState;
                videoBase.IsInSyncGroup = true;
                videoBase.CellInfo.RejoinSync = true;
            }
            else
            {
                videoBase.CellInfo.SyncPlaybackState = null;
                videoBase.IsInSyncGroup = false;
                videoBase.CellInfo.RejoinSync = false;
            }
        }
        
        private bool CanIncrementSpeed(double desiredSpeed)
        {
            int currentStreams = PlaybackGroup.Count;
            var maxAllowed = GetMaxStreamsForSpeed(desiredSpeed);

            // Example: 20 members and a desired speed of -64 with MaxStreamsAt64x unset uses the
            // 64x setting; if that is 16, 20 <= 16 fails and the change is refused. A count equal
            // to the limit passes.
            return currentStreams <= maxAllowed;
        }
        
        private int GetMaxStreamsForSpeed(double desiredSpeed)
        {
            int maxStreams = MAX_STREAMS;
            // Matches the absolute speed exactly, so 16 and -16 share a limit, and any other
            // value, such as 8, keeps MAX_STREAMS.
            switch(Math.Abs(desiredSpeed))
            {
                case 128:
                    // The nullable property overrides the application setting; null falls back to
                    // the setting.
                    maxStreams = MaxStreamsAt128x ?? Dranetia.Phoenix.UI.Properties.Settings.Default.MaxStreamsAt128x;
                    break;
                case 64:
                    maxStreams = MaxStreamsAt64x ?? Dranetia.Phoenix.UI.Properties.Settings.Default.MaxStreamsAt64x;
                    break;
                case 32:
                    maxStreams = MaxStreamsAt32x ?? Dranetia.Phoenix.UI.Properties.Settings.Default.MaxStreamsAt32x;
                    break;
                case 16:
                    maxStreams = MaxStreamsAt16x ?? Dranetia.Phoenix.UI.Properties.Settings.Default.MaxStreamsAt16x;
                    break;
            }

            return maxStreams;
        }

        /// <summary>
        /// Override current backup state with parameter state.
        /// </summary>
        /// <param name="overrideSyncPlaybackState"></param>
        public void BackupSyncPlaybackState(bool overrideSyncPlaybackState = false)
        {
            // Without override, an existing backup is kept untouched, including the per-cell ones;
            // with override, the manager's backup and every video cell's backup are replaced by a
            // fresh snapshot.
            if (SyncPlaybackState == null || overrideSyncPlaybackState)
            {
                SyncPlaybackState = GetPlaybackState();

                // Overrides 1st, 2nd, or 3rd unofficial sync backup - backups up raw play parameter pulled directly from sync manager.
                foreach (VideoCellViewModelBase videoCell in SyncPlaybackGroup.OfType<VideoCellViewModelBase>())
                {
                    if (videoCell.CellInfo.SyncPlaybackState == null || overrideSyncPlaybackState)
                    {
                        videoCell.CellInfo.SyncPlaybackState = SyncPlaybackState;
                    }

                    // Sets PlaybackManager to false to update commands.
                    videoCell.IsInSyncGroup = true;
                    // Inside this branch every video member is flagged as in the group and set to
                    // rejoin, whether or not its backup was replaced.
                    videoCell.CellInfo.RejoinSync = true;
                }
            }
        }

        /// <summary>
        /// Asynchronously restores the playback state of the sync manager.
        /// </summary>
        /// <remarks>The caller must then handle resetting the state.</remarks>
        public async Task<bool> RestoreSyncPlaybackStateAsync()
        {
            // On failure the stored state is kept, so a later call can use it again.
            bool success = await RestorePlaybackState(SyncPlaybackState, true, false);
            if (success)
            {
                // Reset state
                SyncPlaybackState = null;
            }
            else
            {
                Log.Debug("Restoring sync playback state has failed !");
            }

            return success;
        }

        public PlayParameter GetSyncPlayParameter()
        {
            // Falls back to the manager's own values when no member has a playback controller: a
            // live parameter with the configured buffer in Live mode, otherwise Speed and Position
            // stamped with the current UTC time.
            if (PlaybackGroup.Count == 0 || PlaybackGroup.All(viewModel => viewModel.TucsonController == null || viewModel.TucsonController.PlaybackController == null))
            {
                if (CurrentVcrMode == VcrMode.Live)
                {
                    return PlayParameter.CreateLivePlayParameter(Dranetia.Phoenix.UI.Tucson.Properties.Settings.Default.LiveBuffer);
                }

                return new PlayParameter(Speed, Position.ToInstant(), DateTime.UtcNow.ToInstant());
            }

            // All sync groups should have the same PlayParameters - use the first one
            return PlaybackGroup.First(viewModel => viewModel.TucsonController != null && viewModel.TucsonController.PlaybackController != null).TucsonController.PlaybackController.LastRequestedPlayParameter;
        }

        #region Notification

        public SyncPlaybackNotificationModel SyncPlaybackNotification
        {
            get => _syncPlaybackNotification;
            set
            {
                if (_syncPlaybackNotification != value)
                {
                    _syncPlaybackNotification = value;
                    RaisePropertyChanged(() => SyncPlaybackNotification);
                }
            }
        }

        public void DisplayNotification(string notificationMessage, string notificationTooltip)
        {
            // Each call assigns a new model, which the setter publishes; HideNotification clears
            // it with null.
            SyncPlaybackNotification = new SyncPlaybackNotificationModel(notificationMessage, notificationTooltip);
        }

        public void HideNotification()
        {
            SyncPlaybackNotification = null;
        }

        #endregion Notification

        protected override DateTime GetCurrentPlaybackTime()
        {
            DateTime playbackTime = Position;
            // Takes the first member with playback permission and a controller; if none qualifies,
            // the manager's own Position is returned.
            var itemWithPlayback = PlaybackGroup.FirstOrDefault(t => t.PlaybackPermission && t.TucsonController != null && t.TucsonController.PlaybackController != null);

            if (itemWithPlayback != null)
            {
                playbackTime = itemWithPlayback.TucsonController.PlaybackController.GetCurrentPlaybackTime().ToDateTimeUtc();
            }

            return playbackTime;
        }

        public override ISerPlaybackState GetPlaybackState()
        {
            ISerPlaybackState state = base.GetPlaybackState();
            state.IsMultiTabSyncMode = IsMultiTabSyncModeEnabled;

            return state;
        }

        #region Gap Monitoring

        private void AddGapMonitor(ICanDoPlayback canDoPlayback)
        {
            // Each monitor receives this manager, the item and the scheduler factory.
            _gapMonitors.TryAdd(canDoPlayback, new GapMonitor(this, canDoPlayback, _schedulerFactory));
        }

        private void RemoveGapMonitor(ICanDoPlayback canDoPlayback)
        {
            if (_gapMonitors.TryRemove(canDoPlayback, out GapMonitor gapMonitor))
            {
                // Disposal happens only when a monitor was registered, so removing an unmonitored
                // item does nothing.
                gapMonitor.Dispose();
            }
        }

        /// <summary>
        /// Per-speed member limits read by GetMaxStreamsForSpeed; null means the matching
        /// application setting is used.
        /// </summary>
        public int? MaxStreamsAt16x { get; set; }
        public int? MaxStreamsAt32x { get; set; }
        public int? MaxStreamsAt64x { get; set; }
        public int? MaxStreamsAt128x { get; set; }

        #endregion Gap Monitoring

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    // Monitors are disposed but PlaybackGroup is left populated; base.Dispose runs
                    // whether or not this instance was already disposed.
                    _multiTabSyncHelper.Dispose();
                    foreach (ICanDoPlayback playback in PlaybackGroup)
                    {
                        RemoveGapMonitor(playback);
                    }
                }
            }

            base.Dispose(disposing);
        }

        #endregion Dispose
    }
}
