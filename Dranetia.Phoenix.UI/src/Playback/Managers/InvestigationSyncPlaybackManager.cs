/*
 * Keeps an investigation playback view's visible time window aligned with the playback position
 * and the current time, and moves between recorded clips of the synchronized video cells. A
 * one-second timer drives UpdateStartEndRange, which recenters Range according to the VCR mode and
 * how far playback is from now. A one-minute timer re-raises the range-changed event while
 * playback is within the scope of now. The _canCallDateTimeRangeChanged and _inLiveRange flags are
 * shared by the Range setter and the update paths so that tick-driven recentering near now raises
 * the range-changed event only on entering that window, not on every tick.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Playback;
using Dranetia.Phoenix.Common.Playback.Managers;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Cell.Models;
using Dranetia.Phoenix.UI.Playback.Investigaton;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Playback.Managers
{
    /// <summary>
    /// Timer callbacks and the update paths only act while IsInControl is true, so a manager that
    /// is not in control leaves Range untouched.
    /// </summary>
    public class InvestigationSyncPlaybackManager : SyncPlaybackManager
    {
        private const double AUTO_GOLIVE_BUFFER_SECONDS = 60;

        private Timer _updateRangeTimer;
        private Timer _dateTimeRangeTimer;
        /// <summary>
        /// Cleared around Range assignments in UpdateStartEndRange so that the setter can skip
        /// FireDateTimeRangeChangedEvent, then restored to true right after.
        /// </summary>
        private bool _canCallDateTimeRangeChanged = true;
        /// <summary>
        /// True once playback has been handled inside the near-now window; it makes later
        /// recenterings there silent until a far-from-now recentering resets it.
        /// </summary>
        private bool _inLiveRange = false;

        public InvestigationSyncPlaybackManager(IPlaybackScrubberViewModel scrubberViewModel, IClipManager clipManager, ISchedulerFactory schedulerFactory) :
            base(scrubberViewModel, clipManager, schedulerFactory)
        {
            // Constructors cannot await, so the mode switch is started through RunAsync and not
            // awaited. Setting PlaybackScopeInMinutes next goes through the overridden setter and
            // may force a range update.
            SetCurrentVcrModeAsync(VcrMode.Investigate).RunAsync();
            Speed = 0;
            PlaybackScopeInMinutes = 60;
        }

        protected override void CurrentVcrModeChanged()
        {
            base.CurrentVcrModeChanged();
            RaisePropertyChanged(() => IsCurrentTimeIndicatorActive);
        }

        public override DateTimeRange Range
        {
            get { return base.Range; }
            set
            {
                // Assigning an equal range is a no-op: no kind change, no property notification
                // and no event.
                if (base.Range != value)
                {
                    base.Range = value.SpecifyKindIfUnspecified(DateTimeKind.Utc);
                    RaisePropertyChanged(() => IsCurrentTimeIndicatorActive);
                    // The event is suppressed only while UpdateStartEndRange has turned the flag
                    // off during a repeat near-now recentering.
                    if(_canCallDateTimeRangeChanged)
                    {
                        FireDateTimeRangeChangedEvent();
                    }
                }
            }
        }

        /// <summary>
        /// Each timer is created at most once. Both are System.Timers.Timer instances, so their
        /// handlers run on thread-pool threads, not on the UI thread.
        /// </summary>
        public override void InitializeTimers()
        {
            base.InitializeTimers();

            if (_dateTimeRangeTimer == null)
            {
                _dateTimeRangeTimer = new Timer(ONE_MINUTE_IN_MILLISECONDS);
                _dateTimeRangeTimer.Elapsed += DateTimeRangeTimer_Elapsed;
                _dateTimeRangeTimer.Start();
            }

            if (_updateRangeTimer == null)
            {
                _updateRangeTimer = new Timer(ONE_SECOND_IN_MILLISECONDS);
                _updateRangeTimer.Elapsed += UpdateRangeTimer_Elapsed;
                _updateRangeTimer.Start();
            }
        }

        /// <summary>
        /// Recenters only when the target lies in the outer quarter at either end. For example,
        /// with a 10:00–11:00 range the band is 10:15–10:45. A target of 10:10 gives 09:40–10:40 at
        /// a 60-minute scope, while 10:30 leaves the range as it is. The result is always true.
        /// </summary>
        protected override bool UpdateRange(DateTime targetPosition)
        {
            TimeSpan threshold = TimeSpan.FromTicks(Range.Duration.Ticks / 4);
            
            if (targetPosition < Range.Start.Add(threshold) || targetPosition > Range.End.Subtract(threshold))
            {
                Range = new DateTimeRange(
                    targetPosition.AddMinutes(-PlaybackScopeInMinutes / 2),
                    targetPosition.AddMinutes(PlaybackScopeInMinutes / 2));
            }

            return true;
        }

        public override Task GoLive(bool giveUserFeedback = false)
        {
            // The range is centered on now before the base switches to live playback.
            var currentTime = DateTime.SpecifyKind(DateTime.UtcNow, DateTimeKind.Utc);
            UpdateRange(currentTime);

            return base.GoLive(giveUserFeedback);
        }

        /// <summary>
        /// When playback is more than one scope away from now, the new range is centered on the
        /// target. Otherwise it ends at now. With now at 12:00 and a 60-minute scope, a jump to
        /// 10:30 (90 minutes) gives 10:00–11:00, and a jump to 11:20 (40 minutes, or any future
        /// time) gives 11:00–12:00.
        /// </summary>
        public override Task JumpToTime(DateTime positionUtc)
        {
            if (CanChangeRange)
            {
                var currentTimeUtc = DateTime.SpecifyKind(DateTime.UtcNow, DateTimeKind.Utc);
                var timeSpan = currentTimeUtc - positionUtc;
                double diffMinutes = Math.Round(timeSpan.TotalMinutes, 0,MidpointRounding.AwayFromZero);
                if (diffMinutes > PlaybackScopeInMinutes)
                {
                    DateTime rangeStart = positionUtc.AddMinutes(-PlaybackScopeInMinutes / 2);
                    DateTime rangeEnd = positionUtc.AddMinutes(PlaybackScopeInMinutes / 2);
                    Range = new DateTimeRange(rangeStart, rangeEnd);
                }
                else if (diffMinutes <= PlaybackScopeInMinutes)
                {
                    Range = new DateTimeRange(currentTimeUtc.AddMinutes(-PlaybackScopeInMinutes), currentTimeUtc);
                }
            }
            return base.JumpToTime(positionUtc);
        }

        /// <summary>
        /// Once a minute, while playback is within one scope of now, the range-changed event is
        /// raised again so listeners can refresh as the current time moves on.
        /// </summary>
        private void DateTimeRangeTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (!IsInControl)
            {
                return;
            }

            var currentTime = DateTime.SpecifyKind(DateTime.UtcNow, DateTimeKind.Utc);
            DateTime position = GetCurrentPlaybackTime();
            var timeSpan = currentTime - position;
            double diffMinutes = timeSpan.TotalMinutes;
            if (diffMinutes < PlaybackScopeInMinutes && _canCallDateTimeRangeChanged)
            {
                FireDateTimeRangeChangedEvent();
            }
        }

        private void UpdateRangeTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (!IsInControl)
            {
                return;
            }

            UpdateStartEndRangeInfo info = UpdateStartEndRange();
            if (info != null)
            {
                OnStartEndRangeUpdated(info);
            }
        }

        /// <summary>
        /// Hook for derived classes. It is called after each timer-driven update that returned a
        /// result.
        /// </summary>
        protected virtual void OnStartEndRangeUpdated(UpdateStartEndRangeInfo info)
        {

        }

        /// <summary>
        /// Builds a snapshot of times and mode, then recenters Range using a rule chosen by the
        /// mode. Live mode follows the playback time on every call. Investigate mode follows
        /// Position. Any other mode follows the current time when near now and the playback time
        /// when far. When CanChangeRange is false, the proposed range is passed to
        /// FireDateTimeRangeRestrictedEvent instead of being applied. Returns null when not in
        /// control.
        /// </summary>
        private UpdateStartEndRangeInfo UpdateStartEndRange(bool forceUpdate = false)
        {
            if (!IsInControl)
            {
                return null;
            }

            UpdateStartEndRangeInfo info = new UpdateStartEndRangeInfo();
            info.CurrentTime = DateTime.UtcNow;
            info.CurrentPlaybackTime = GetCurrentPlaybackTime();
            info.IsLastFrameTimeOutOfRange = IsPositionOutOfRange(info.CurrentPlaybackTime);
            info.CurrentVcrMode = CurrentVcrMode;

            if (CurrentVcrMode == VcrMode.Live)
            {
                // Raises the range-changed event only on the first live tick after leaving the
                // near-now window.
                _canCallDateTimeRangeChanged = !_inLiveRange;

                Range = new DateTimeRange(info.CurrentPlaybackTime.AddMinutes(-PlaybackScopeInMinutes / 2),
                    info.CurrentPlaybackTime.AddMinutes(PlaybackScopeInMinutes / 2));

                // Position is snapped to the playback time on every live tick, after the range
                // around it has been set.
                Position = info.CurrentPlaybackTime;

                _canCallDateTimeRangeChanged = true;

                _inLiveRange = true;
            }
            else if (CurrentVcrMode == VcrMode.Investigate)
            {
                DateTime position = Position;
                TimeSpan timeSpan = info.CurrentTime - position;
                double diffMinutes = timeSpan.TotalMinutes;

                // Near now, the range is recentered only when the position has drifted into the
                // outer sixth, or when an update is forced.
                if (diffMinutes < PlaybackScopeInMinutes)
                {
                    _canCallDateTimeRangeChanged = !_inLiveRange;

                    if (info.IsLastFrameTimeOutOfRange || forceUpdate)
                    {
                        DateTimeRange range = new DateTimeRange(position.AddMinutes(-PlaybackScopeInMinutes / 2),
                            position.AddMinutes(PlaybackScopeInMinutes / 2));
                        
                        if(CanChangeRange)
                        {
                            Range = range;
                        }
                        else
                        {
                            FireDateTimeRangeRestrictedEvent(range);
                        }
                    }

                    _canCallDateTimeRangeChanged = true;
                    _inLiveRange = true;
                }
                else
                {
                    DateTimeRange range = new DateTimeRange(position.AddMinutes(-PlaybackScopeInMinutes / 2),
                        position.AddMinutes(PlaybackScopeInMinutes / 2));

                    // Far from now the range follows the position only when it has drifted into
                    // the outer sixth, or when an update is forced. Moving away from the live
                    // window clears _inLiveRange, so the next approach fires the event again.
                    if (Range != range && (info.IsLastFrameTimeOutOfRange || forceUpdate))
                    {
                        if (CanChangeRange)
                        {
                            Range = range;
                            _inLiveRange = false;
                        }
                        else
                        {
                            FireDateTimeRangeRestrictedEvent(range);
                        }
                    }
                }
            }
            else
            {
                TimeSpan timeSpan = info.CurrentTime - info.CurrentPlaybackTime;
                double diffMinutes = timeSpan.TotalMinutes;

                // Near now in this mode, the range is centered on the wall-clock time rather than
                // on the playback position.
                if (diffMinutes < PlaybackScopeInMinutes)
                {
                    _canCallDateTimeRangeChanged = !_inLiveRange;

                    if (info.IsLastFrameTimeOutOfRange || forceUpdate)
                    {
                        Range = new DateTimeRange(info.CurrentTime.AddMinutes(-PlaybackScopeInMinutes / 2),
                        info.CurrentTime.AddMinutes(PlaybackScopeInMinutes / 2));
                    }

                    _canCallDateTimeRangeChanged = true;
                    _inLiveRange = true;
                }
                else
                {
                    if(Position != info.CurrentPlaybackTime)
                    {
                        Log.Debug($"{Position} != {info.CurrentPlaybackTime}");
                        info.IsLastFrameTimeOutOfRange = IsPositionOutOfRange(info.CurrentPlaybackTime);
                    }
                    DateTimeRange range = new DateTimeRange(info.CurrentPlaybackTime.AddMinutes(-PlaybackScopeInMinutes / 2),
                        info.CurrentPlaybackTime.AddMinutes(PlaybackScopeInMinutes / 2));

                    // Also recenters when the range length differs from the scope by more than one
                    // minute. For example, after the scope grows from 60 to 120 minutes while the
                    // range still spans 60, the difference is 60 and the range is rebuilt even if
                    // the position is well inside it.
                    var timeSpan1 = Range.Duration;
                    var diffMinutes1 = timeSpan1.TotalMinutes;
                    var isDifferent = Math.Abs(diffMinutes1 - PlaybackScopeInMinutes) > 1;
                    
                    if (Range != range && (info.IsLastFrameTimeOutOfRange || isDifferent))
                    {
                        if (CanChangeRange)
                        {
                            Range = range;
                            _inLiveRange = false;
                        }
                        else
                        {
                            FireDateTimeRangeRestrictedEvent(range);
                        }
                    }
                }
            }

            return info;
        }

        /// <summary>
        /// Positions on or beyond the inner sixth of the range count as out of range. For
        /// 10:00–11:00 the inner band is 10:10–10:50, so 10:50 itself is out of range.
        /// </summary>
        protected bool IsPositionOutOfRange(DateTime position)
        {
            TimeSpan threshold = TimeSpan.FromTicks(Range.Duration.Ticks / 6);
            DateTime rangeStart = Range.Start.Add(threshold);
            DateTime rangeEnd = Range.End.Subtract(threshold);

            if (CurrentVcrMode == VcrMode.Live)
            {
                // In live mode the end margin shrinks to 2% of the duration. That is 1.2 minutes
                // on a 60-minute range, so the end cut-off becomes 10:58:48.
                rangeEnd = Range.End.AddTicks((long)(Range.Duration.Ticks * -0.02));
            }

            var position1 = position <= rangeStart || position >= rangeEnd;
            if(position1)
                Log.Debug($"Yes: {nameof(position)}={position.ToLocalTime()} {nameof(Range)}={Range}");
            return position1;
        }

        protected override void Dispose(bool disposing)
        {
            // Timers are stopped and unhooked only on the first explicit dispose; the base Dispose
            // always runs.
            if (!IsDisposed)
            {
                if (disposing)
                {
                    if (_dateTimeRangeTimer != null)
                    {
                        _dateTimeRangeTimer.Stop();
                        _dateTimeRangeTimer.Elapsed -= DateTimeRangeTimer_Elapsed;
                        _dateTimeRangeTimer = null;
                    }

                    if (_updateRangeTimer != null)
                    {
                        _updateRangeTimer.Stop();
                        _updateRangeTimer.Elapsed -= UpdateRangeTimer_Elapsed;
                        _updateRangeTimer = null;
                    }
                }
            }

            base.Dispose(disposing);
        }

        public override double PlaybackScopeInMinutes
        {
            get
            {
                return base.PlaybackScopeInMinutes;
            }

            set
            {
                // A changed scope forces a recentering, even if the position is still inside the
                // current range.
                if(base.PlaybackScopeInMinutes != value)
                {
                    base.PlaybackScopeInMinutes = value;
                    UpdateStartEndRange(true);
                }
            }
        }

        /// <summary>
        /// Clip bounds are inclusive at both ends. With a data source ID, only the first cell whose
        /// DataSource.ID matches is checked, using ordinal comparison. Without one, any cell with a
        /// clip covering the position counts.
        /// </summary>
        public override bool GetClipExistsAtPosition(DateTime position, string dataSourceId = null)
        {
            if (!string.IsNullOrEmpty(dataSourceId))
            {
                VideoCellViewModelBase viewModel = SyncPlaybackGroup.OfType<VideoCellViewModelBase>()
                    .FirstOrDefault(vcvm => vcvm.DataSource != null && String.Equals(dataSourceId, vcvm.DataSource.ID));

                return viewModel != null && viewModel.DataSourceViewModel != null &&
                    viewModel.DataSourceViewModel.Clips.Any(clip => clip.StartTime <= position && clip.EndTime >= position);
            }
            else
            {
                return SyncPlaybackGroup.OfType<VideoCellViewModelBase>()
                    .Where(vcvm => vcvm.DataSourceViewModel != null)
                    .Select(vcvm => vcvm.DataSourceViewModel.Clips)
                    .Any(clips => clips.Any(clip => clip.StartTime <= position && clip.EndTime >= position));
            }
        }

        public override async Task JumpToPreviousClipAsync(bool giveUserFeedback = false)
        {
            if (giveUserFeedback)
            {
                FirePlaybackCommandFeedbackChangedEvent(PlaybackCommandFeedback.GoToPreviousClip);
            }

            // Takes each cell's latest loaded clip that starts strictly before Position, then the
            // latest of those across all cells.
            var previousClip = SyncPlaybackGroup.OfType<VideoCellViewModelBase>()
                    .Where(vcvm => vcvm.DataSourceViewModel != null).Select(vcvm => vcvm.DataSourceViewModel.Clips)
                    .Select(clips => clips.Where(c => c.StartTime < Position).OrderByDescending(c => c.StartTime).FirstOrDefault())
                    .Where(c => c != null).OrderByDescending(c => c.StartTime).FirstOrDefault();

            if (previousClip == null)
            {
                // When no loaded clip qualifies, each cell's data source is queried through the
                // clip manager and the latest result is used.
                previousClip = (await SyncPlaybackGroup.OfType<VideoCellViewModelBase>()
                    .Where(vcvm => vcvm.DataSource != null).SelectAsync(async vcvm => await _clipManager.GetPreviousClipAsync(vcvm.DataSource, Position)))
                    .Where(c => c != null).OrderByDescending(c => c.StartTime).FirstOrDefault();
            }

            if (previousClip != null)
            {
                // Jumping goes through JumpToTime, which may also move Range around the clip
                // start.
                await JumpToTime(previousClip.StartTime);
            }
            else
            {
                Log.Debug("No previous clip found.");
            }
        }

        public override async Task JumpToNextClipAsync(bool giveUserFeedback = false)
        {
            if (giveUserFeedback)
            {
                FirePlaybackCommandFeedbackChangedEvent(PlaybackCommandFeedback.GoToNextClip);
            }

            // Mirrors the previous-clip search: takes the earliest loaded clip starting strictly
            // after Position in any cell, and falls back to the clip manager when there is none.
            var nextClip = SyncPlaybackGroup.OfType<VideoCellViewModelBase>()
                    .Where(vcvm => vcvm.DataSourceViewModel != null).Select(vcvm => vcvm.DataSourceViewModel.Clips)
                    .Select(clips => clips.Where(c => c.StartTime > Position).OrderBy(c => c.StartTime).FirstOrDefault())
                    .Where(c => c != null).OrderBy(c => c.StartTime).FirstOrDefault();

            if (nextClip == null)
            {
                nextClip = (await SyncPlaybackGroup.OfType<VideoCellViewModelBase>()
                    .Where(vcvm => vcvm.DataSource != null).SelectAsync(async vcvm => await _clipManager.GetNextClipAsync(vcvm.DataSource, Position)))
                    .Where(c => c != null).OrderBy(c => c.StartTime).FirstOrDefault();
            }

            if (nextClip != null)
            {
                await JumpToTime(nextClip.StartTime);
            }
            else
            {
                Log.Debug("No next clip found.");
            }
        }
    }
}
