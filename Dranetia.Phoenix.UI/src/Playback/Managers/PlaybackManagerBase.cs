/*
 * Base playback manager that keeps an attached scrubber view model and the playback core in step
 * in both directions. When the scrubber asks to seek while dragging, a poke goes through a 500 ms
 * sample onto a dedicated thread scheduler; otherwise the seek starts at once, and both paths end
 * in SeekToCurrentPosition. Speed, position, VCR mode and feedback changes from the core are
 * pushed back to the scrubber. Playback state can be captured with a defaulted range, or restored
 * by setting properties, running the matching VCR command and handing the state to each member of
 * the playback group.
 */
using GalaSoft.MvvmLight.Messaging;
using Humanizer;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Playback;
using Dranetia.Phoenix.Common.Playback.Managers;
using Dranetia.Phoenix.Common.Reactive;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Tab.CollabTab;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources.Custom;
using System;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Playback.Managers
{
    public abstract class PlaybackManagerBase : PlaybackManagerCore, IPlaybackManager
    {
        /// <summary>
        /// Used by GetPlaybackState when PlaybackScopeInMinutes is 0, which includes having no
        /// scrubber.
        /// </summary>
        protected const double DEFAULT_SCOPE_IN_MINUTES = 60;

        /// <summary>
        /// While dragging, at most one seek starts per 500 ms window, however many pokes arrive
        /// inside it.
        /// </summary>
        private static readonly TimeSpan SEEK_TIMER_INTERVAL = 500.Milliseconds();

        private readonly System.IDisposable _seekSubscription;
        /// <summary>
        /// Poked for each SeekToPosition change during a drag; the Sample in
        /// SetUpSeekThrottlingSubscription turns a burst of pokes into at most one emission per
        /// interval.
        /// </summary>
        private readonly SingleSubscriberObservable _seekObservable = new SingleSubscriberObservable();
        private IPlaybackScrubberViewModel _scrubberViewModel;
        /// <summary>
        /// Checked first in RestorePlaybackState; when false, restore returns false and changes
        /// nothing.
        /// </summary>
        private bool _allowRestorePlaybackState = true;
        /// <summary>
        /// GetPlaybackState treats a Start or End equal to DateTime.MinValue as unset and derives a
        /// value from the position.
        /// </summary>
        private DateTimeRange _range = DateTimeRange.MinValue;
        private bool _canChangeRange;
        private bool _isCurrentTimeIndicatorActive;

        public event DateTimeRangeChangedHandler DateTimeRangeChangedEvent;
        public event DateTimeRangeRestrictedHandler DateTimeRangeRestrictedEvent;

        /// <summary>
        /// The scrubber handler is attached before UICommands exists, so a seek raised that early
        /// relies on the null check in SeekToCurrentPosition to proceed.
        /// </summary>
        public PlaybackManagerBase(IPlaybackScrubberViewModel scrubberViewModel, ISchedulerFactory schedulerFactory)
        {
            ScrubberViewModel = scrubberViewModel;
            ScrubberViewModel.Speed = 1;

            CanChangeRange = true;

            CollaborationWatcher = new BindingCollaborationWatcher();
            UICommands = new PlaybackCommandManager(this, CollaborationWatcher);

            // Created last and held so Dispose can end the sampled seeks.
            _seekSubscription = SetUpSeekThrottlingSubscription(schedulerFactory);
        }

        /// <summary>
        /// Initializes throttling mechanism.
        /// </summary>
        private System.IDisposable SetUpSeekThrottlingSubscription(ISchedulerFactory schedulerFactory)
        {
            // Sampled seeks are observed on this new thread rather than on the thread that poked.
            IScheduler seekTimerScheduler = schedulerFactory.GetNewThreadScheduler(nameof(SetUpSeekThrottlingSubscription));
            return _seekObservable
                .Sample(SEEK_TIMER_INTERVAL)
                .ObserveOn(seekTimerScheduler)
                .Subscribe(_ => SeekToCurrentPosition().RunAsync());
        }

        private async Task SeekToCurrentPosition()
        {
            try
            {
                // The command manager can veto the seek; with no UICommands the seek goes ahead.
                if (UICommands?.OnPerformingUserPlaybackAction(UserPlaybackAction.Seek) ?? true)
                {
                    // The second argument is true only when the user is not dragging, so Seek can
                    // tell an in-progress drag from a final position.
                    await Seek(ScrubberViewModel.Position, !ScrubberViewModel.IsDragging);
                    // Set only after Seek completes, so a vetoed or failed seek does not record
                    // this originator.
                    CollaborationWatcher.ChangeOriginator = nameof(PlaybackManagerBase) + "." + nameof(SeekToCurrentPosition);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, since callers start this without awaiting it.
                Log.WarnException(ex);
            }
        }

        #region PlaybackScrubberViewModel

        public virtual IPlaybackScrubberViewModel ScrubberViewModel
        {
            get { return _scrubberViewModel; }
            set
            {
                // Assigning the same instance does nothing; the old scrubber is unhooked first so
                // it can no longer trigger seeks.
                if (_scrubberViewModel != value)
                {
                    if (_scrubberViewModel != null)
                    {
                        _scrubberViewModel.PropertyChanged -= PlaybackScrubberViewModel_PropertyChanged;
                    }

                    _scrubberViewModel = value;

                    // Initialize value for scrubberViewModel
                    if (_scrubberViewModel != null)
                    {
                        // The new scrubber is seeded before the handler is attached, so these
                        // assignments are not handled by
                        // PlaybackScrubberViewModel_PropertyChanged.
                        _scrubberViewModel.Position = Position;
                        _scrubberViewModel.IsLive = (CurrentVcrMode == VcrMode.Live);

                        _scrubberViewModel.PropertyChanged += PlaybackScrubberViewModel_PropertyChanged;
                    }

                    NotifyPropertyChanged(nameof(ScrubberViewModel));
                }
            }
        }

        /// <summary>
        /// Returns 0 with no scrubber, and GetPlaybackState maps 0 to DEFAULT_SCOPE_IN_MINUTES.
        /// </summary>
        public virtual double PlaybackScopeInMinutes
        {
            get
            {
                if (ScrubberViewModel != null)
                {
                    return ScrubberViewModel.ScopeInMinutes;
                }
                return 0;
            }
            set
            {
                // Without a scrubber the value is dropped and no change is raised.
                if (ScrubberViewModel != null && ScrubberViewModel.ScopeInMinutes != value)
                {
                    ScrubberViewModel.ScopeInMinutes = value;
                    NotifyPropertyChanged(nameof(PlaybackScopeInMinutes));
                }
            }
        }

        void PlaybackScrubberViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPlaybackScrubberViewModel.SeekToPosition):
                    // Drags go through the sampled path; a non-drag request such as a click or
                    // drag release seeks immediately.
                    if (ScrubberViewModel.IsDragging)
                    {
                        _seekObservable.Poke();
                    }
                    else
                    {
                        SeekToCurrentPosition().RunAsync();
                    }
                    break;
                case nameof(IPlaybackScrubberViewModel.IsLive):
                    // Only a switch to live is handled; the mode check stops
                    // CurrentVcrModeChanged, which writes IsLive back, from calling GoLive again.
                    if (ScrubberViewModel.IsLive && CurrentVcrMode != VcrMode.Live)
                    {
                        GoLive(true);
                    }
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Snapshots the current state and hands it to the group before a playback command runs.
        /// </summary>
        public override void OnPlaybackCommandExecuting()
        {
            ISerPlaybackState state = GetPlaybackState();
            SetCollaborativePlaybackState(state);
        }

        void SetCollaborativePlaybackState(ISerPlaybackState state)
        {
            foreach (var canDoPlayback in PlaybackGroup)
            {
                // Each source has its own try so one failing source does not stop the others from
                // being updated.
                try
                {
                    // here we set the collaborative playback on all of the sources in the group.
                    canDoPlayback.CollaborativePlaybackState = state;
                }
                catch (Exception ex)
                {
                    Log.WarnException("Could not get playback state.", ex);
                }
            }
        }

        protected override void SpeedChanged()
        {
            base.SpeedChanged();

            if (ScrubberViewModel != null)
            {
                ScrubberViewModel.Speed = Speed;
            }
        }

        protected override void CurrentFeedbackChanged(PlaybackCommandFeedback playbackCommandFeedback)
        {
            if (ScrubberViewModel != null)
            {
                ScrubberViewModel.CurrentFeedbackChanged(playbackCommandFeedback);
            }
        }

        /// <summary>
        /// Keeps the scrubber's live flag matching the core mode after the base handling.
        /// </summary>
        protected override void CurrentVcrModeChanged()
        {
            base.CurrentVcrModeChanged();

            if (ScrubberViewModel != null)
            {
                ScrubberViewModel.IsLive = (CurrentVcrMode == VcrMode.Live);
            }
        }

        /// <summary>
        /// The subscription goes first so no sampled seek starts mid-teardown; setting
        /// ScrubberViewModel to null unhooks again harmlessly and raises a change. base.Dispose
        /// runs even when already disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    _seekSubscription.Dispose();
                    if (ScrubberViewModel != null)
                    {
                        ScrubberViewModel.PropertyChanged -= PlaybackScrubberViewModel_PropertyChanged;
                        ScrubberViewModel.Dispose();
                        ScrubberViewModel = null;
                    }

                    Messenger.Default.Unregister(this);
                }
            }
            base.Dispose(disposing); 
        }

        protected override void PositionChanged()
        {
            base.PositionChanged();

            // Playback faster than 1 that reaches the live threshold switches to live
            // automatically.
            if (CurrentVcrMode != VcrMode.Live && Speed > 1 && IsWithinLiveThreshold(Position))
            {
                GoLive(true);
            }

            // Skipped while dragging so the scrubber is not pulled away from the user's drag.
            if (ScrubberViewModel != null && !ScrubberViewModel.IsDragging)
            {
                ScrubberViewModel.Position = Position;
            }
        }

        public virtual bool GetClipExistsAtPosition(DateTime position, string dataSourceId) =>
            ScrubberViewModel != null && ScrubberViewModel.GetClipExistsAtPosition(position, dataSourceId);

        public virtual ISerPlaybackState GetPlaybackState()
        {
            DateTime position = Position;
            double scopeInMinutes = PlaybackScopeInMinutes == 0 ? DEFAULT_SCOPE_IN_MINUTES : PlaybackScopeInMinutes;
            // Example: unset Range, Position 10:00, scope 0 gives scope 60, start 09:00 and end
            // 10:00. A position of DateTime.MinValue is kept as the start, since subtracting from
            // it would throw.
            DateTime start = Range.Start == DateTime.MinValue ? (position == DateTime.MinValue ? position : position.AddMinutes(-scopeInMinutes)) : Range.Start;
            DateTime end = Range.End == DateTime.MinValue ? position : Range.End;
            var playParameter = CurrentPlayParameter;
            // The final argument is always false for a captured state.
            return new SerPlaybackState(CurrentVcrMode, Speed, Position, start, end, scopeInMinutes, playParameter, false);
        }

        public virtual async Task<bool> RestorePlaybackState(ISerPlaybackState playbackState, bool force,
            bool usePlaybackLockDuration = false)
        {
            if (!AllowRestorePlaybackState)
            {
                return false;
            }

            bool restoreSucceed = false;

            if (playbackState != null)
            {
                try
                {
                    // Non-live restores set a UTC deadline 30 s ahead, or 1 s with
                    // usePlaybackLockDuration; restoring live clears it.
                    PullPositionTimerLock = playbackState.VcrMode == VcrMode.Live
                        ? null
                        : (DateTime?) DateTime.UtcNow.AddSeconds(usePlaybackLockDuration ? 1 : 30);

                    PlaybackScopeInMinutes = playbackState.PlaybackScopeInMinutes;
                    Range = new DateTimeRange(playbackState.StartRange, playbackState.EndRange);

                    // Kept so a live restore only calls GoLive when switching modes or when
                    // forced.
                    var existingVcrMode = CurrentVcrMode;
                    CurrentVcrMode = playbackState.VcrMode;

                    // Position and speed are applied only for non-live states; live ignores the
                    // stored timestamp.
                    if (CurrentVcrMode != VcrMode.Live)
                    {
                        Position = playbackState.Timestamp;
                        Speed = playbackState.Speed;
                    }

                    // A null play parameter keeps the current one.
                    CurrentPlayParameter = playbackState.PlayParameter ?? CurrentPlayParameter;

                    // Properties are set first, then the matching command runs with false; modes
                    // not listed run no command.
                    switch (playbackState.VcrMode)
                    {
                        case VcrMode.Pause:
                            await Pause(false);
                            break;

                        case VcrMode.Play:
                            await Play(false);
                            break;

                        case VcrMode.FastForward:
                        case VcrMode.FastRewind:
                            await Play(playbackState.Speed, false);
                            break;

                        case VcrMode.Live:
                            if (force || existingVcrMode != VcrMode.Live)
                            {
                                await GoLive(false);
                            }
                            break;
                    }

                    // Reached only when every step succeeded; an earlier exception is logged at
                    // debug level and returns false, possibly leaving the state partly applied.
                    SetCollaborativePlaybackState(playbackState);
                    playbackState = null;

                    restoreSucceed = true;
                }
                catch (Exception ex)
                {
                    Log.DebugException(ex);
                }
            }

            return restoreSucceed;
        }

        public bool AllowRestorePlaybackState
        {
            get { return _allowRestorePlaybackState; }
            set { _allowRestorePlaybackState = value; }
        }

        public virtual DateTimeRange Range
        {
            get { return _range; }
            // Notifies only when the new range is not Equal to the current one.
            set { if (!_range.Equals(value)) { _range = value; NotifyPropertyChanged(nameof(Range)); } }
        }

        public virtual bool IsCurrentTimeIndicatorActive
        {
            get { return _isCurrentTimeIndicatorActive; }
            set { if (_isCurrentTimeIndicatorActive != value) { _isCurrentTimeIndicatorActive = value; NotifyPropertyChanged(nameof(IsCurrentTimeIndicatorActive)); } }
        }

        public virtual bool CanChangeRange
        {
            get { return _canChangeRange; }
            set { if (_canChangeRange != value) { _canChangeRange = value; NotifyPropertyChanged(nameof(CanChangeRange)); } }
        }

        protected void FireDateTimeRangeChangedEvent()
        {
            // Handlers receive the current Range, so callers set Range before firing.
            DateTimeRangeChangedEvent?.Invoke(Range);
        }

        protected void FireDateTimeRangeRestrictedEvent(DateTimeRange desiredRange)
        {
            Log.Debug($"desired range = {desiredRange}");
            // Handlers get both the applied Range and the range that was asked for.
            DateTimeRangeRestrictedEvent?.Invoke(Range, desiredRange);
        }

        /// <summary>
        /// Without a scrubber this returns a completed task and gives no feedback.
        /// </summary>
        public virtual Task JumpToPreviousClipAsync(bool giveUserFeedback = false)
        {
            if (ScrubberViewModel != null)
            {
                if (giveUserFeedback)
                {
                    FirePlaybackCommandFeedbackChangedEvent(PlaybackCommandFeedback.PreviousClip);
                }
                // Feedback is raised before the jump starts, not after it completes.
                return ScrubberViewModel.JumpToPreviousClipAsync();
            }

            return Task.FromResult(0);
        }

        public virtual Task JumpToNextClipAsync(bool giveUserFeedback = false)
        {
            if (ScrubberViewModel != null)
            {
                if (giveUserFeedback)
                {
                    FirePlaybackCommandFeedbackChangedEvent(PlaybackCommandFeedback.NextClip);
                }
                return ScrubberViewModel.JumpToNextClipAsync();
            }

            return Task.FromResult(0);
        }

        public BindingCollaborationWatcher CollaborationWatcher { get; }

        public IPlaybackCommands UICommands { get; }

        /// <summary>
        /// True if any group member has permission; false for an empty group.
        /// </summary>
        public bool HasPlaybackPermission => PlaybackGroup.Any(p => p.PlaybackPermission);
    }
}
