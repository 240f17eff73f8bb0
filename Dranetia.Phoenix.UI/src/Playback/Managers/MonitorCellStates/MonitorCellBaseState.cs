/*
 * Abstract base for the playback states of one monitor cell: every command here logs a warning and
 * does nothing (GetPlaybackState returns null), so each derived state overrides only the commands
 * it supports. All states share one MonitorCellPlaybackManager, which holds the local cell, the
 * current speed and the time anchor. The protected helpers chain together: GetMonitor finds the
 * remote monitor, GetCell picks the matching cell from it, and AdjustedTime estimates where that
 * cell's video is now. SaveCellState must run whenever time or speed changes, because it resets
 * the anchor that AdjustedTime measures from. DecrementPlaySpeed and IncrementPlaySpeed give the
 * next step on a fixed speed ladder.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using VcrMode = Dranetia.Phoenix.Common.Constants.VcrMode;

namespace Dranetia.Phoenix.UI.Playback.Managers.MonitorCellStates
{
    /// <summary>
    /// Manages a state of a video cell used to playback
    /// </summary>
    internal abstract class MonitorCellBaseState : IMonitorCellState
    {
        /// <summary>
        /// Step and skip sizes kept for derived states; units follow the suffix, milliseconds or
        /// seconds.
        /// </summary>
        protected const double StepBackMs = 500;
        protected const double StepForwardMs = 250;
        protected const double SkipBackSec = 30;

        /// <summary>
        /// Shared owner of the cell, speed and time anchor; the base state keeps no copy of these
        /// and reads and writes through it.
        /// </summary>
        protected readonly MonitorCellPlaybackManager _monitorPlaybackManager;

        #region Properties

        /// <summary>
        /// Only speeds of exactly 1 or -1 count as playing: at speed 2, IsPlaying is false and
        /// IsPlayingFwdFast is true. Fractional speeds such as 0.5 match none of these five flags.
        /// </summary>
        public virtual bool IsPlaying => IsPlayingFwd || IsPlayingRev;
        public virtual bool IsPlayingFwd => _monitorPlaybackManager.Speed == 1;
        public virtual bool IsPlayingFwdFast => _monitorPlaybackManager.Speed > 1;
        public virtual bool IsPlayingRev => _monitorPlaybackManager.Speed == -1;
        public virtual bool IsPlayingRevFast => _monitorPlaybackManager.Speed < -1;

        /// <summary>
        /// No setter, so these stay false and the enum's zero value unless a derived state
        /// overrides them.
        /// </summary>
        public virtual bool AllowFrameStepping { get; }
        public virtual VcrMode CurrentVcrMode { get; }

        /// <summary>
        /// Reads the cell's stored speed, not the manager's Speed used by the flags above, so the
        /// two can differ; an unset speed reads as 0.
        /// </summary>
        public virtual double Speed => _monitorPlaybackManager.Cell.Speed ?? 0;

        #endregion

        #region Constructor

        public MonitorCellBaseState(MonitorCellPlaybackManager monitorPlaybackManager)
        {
            _monitorPlaybackManager = monitorPlaybackManager;
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Returns null when the cell has no monitor id. With a system id and an MSASystem as the
        /// current system, the monitor comes from that specific system in the repository, and the
        /// result is null if the repository has no such system. Otherwise the system id is ignored
        /// and the current system is asked directly.
        /// </summary>
        protected async Task<ISerMonitor> GetMonitor()
        {
            ISerMonitor data = null;
            var systemId = _monitorPlaybackManager.Cell.SystemId;
            var monitorId = _monitorPlaybackManager.Cell.MonitorId;
            if (monitorId.IsNullOrEmpty() == false)
            {
                if (systemId.IsNullOrEmpty() == false &&
                    _monitorPlaybackManager.SecurityManager.SerSystem is MSASystem)
                {
                    var system = _monitorPlaybackManager.SecurityManager.Repository.GetSystem(systemId);
                    if (system != null)
                    {
                        data = await system.GetSerMonitorAsync(monitorId);
                    }
                }
                else
                {
                    data = await _monitorPlaybackManager.SecurityManager.SerSystem.GetSerMonitorAsync(monitorId);
                }
            }

            return data;
        }

        protected async Task<ISerMonitorCell> GetCell()
        {
            ISerMonitorCell cell = null;
            var monitor = await GetMonitor();
            if (monitor != null)
            {
                // Remote cell indexes run one above the local Index: local cell 2 matches remote
                // cell 3. The result is null when no cell matches.
                cell = monitor.Cells.FirstOrDefault(c => c.Index - 1 == _monitorPlaybackManager.Cell.Index);
            }

            return cell;
        }

        /// <summary>
        /// The anchor is set to now before anything is saved, so AdjustedTime extrapolates from
        /// this call. Time and speed are copied into the local cell so that the base Speed property
        /// reflects them. The cell must not be null.
        /// </summary>
        protected async Task SaveCellState(ISerMonitorCell cell)
        {
            _monitorPlaybackManager.LastTimeAnchor = DateTime.UtcNow;

            _monitorPlaybackManager.Cell.Time = cell.Time;
            _monitorPlaybackManager.Cell.Speed = cell.Speed;

            await cell.SaveAsync();
        }

        protected bool IsWithinLiveThreshold(DateTime positionUtc)
        {
            TimeSpan liveThreshold = TimeSpan.FromSeconds(2);

            // A position at most 2 s behind now counts as live: now 12:00:05 and position
            // 12:00:03.5 give 1.5 s, so the result is true. Positions in the future give a
            // negative difference and also count as live.
            return DateTime.UtcNow - positionUtc <= liveThreshold;
        }

        /// <summary>
        /// Extrapolates the stored cell time by the seconds elapsed since the anchor, multiplied by
        /// the cell speed. For example, time 10:00:00 with the anchor 4 s ago gives 10:00:08 at
        /// speed 2 and 09:59:56 at speed -1. The result is null when the cell has no time.
        /// </summary>
        protected async Task<DateTime?> AdjustedTime()
        {
            var cell = await GetCell();

            DateTime? adjustedTime = null;
            if (cell.Time.HasValue)
            {
                var anchorTime = _monitorPlaybackManager.LastTimeAnchor;
                var mediaTime = cell.Time;
                var cellSpeed = cell.Speed;
                var mediaTimeAdjustment = (DateTime.UtcNow - anchorTime).TotalSeconds * cellSpeed;
                adjustedTime = mediaTime.Value.AddSeconds(mediaTimeAdjustment.Value);
            }

            return adjustedTime;
        }

        /// <summary>
        /// Moves one step toward faster reverse. Forward speeds halve down to 1. With fractional
        /// speeds on, the path is 1, .5, .25, .125, -.125 (0 is skipped), -.25, -.5, -1. With them
        /// off, every speed from 1 to -.25 jumps straight to -1. Reverse speeds then double down to
        /// -128. Speed -128 and any value missing from the table stay unchanged.
        /// </summary>
        protected double DecrementPlaySpeed(bool includeFractionalSpeeds = false)
        {
            double newSpeed = _monitorPlaybackManager.Speed switch
            {
                128 => 64,
                64 => 32,
                32 => 16,
                16 => 8,
                8 => 4,
                4 => 2,
                2 => 1,
                1 => includeFractionalSpeeds ? .5 : -1,
                .5 => includeFractionalSpeeds ? .25 : -1,
                .25 => includeFractionalSpeeds ? .125 : -1,
                .125 => includeFractionalSpeeds ? -.125 : -1,
                0 => includeFractionalSpeeds ? -.125 : -1,
                -.125 => includeFractionalSpeeds ? -.25 : -1,
                -.25 => includeFractionalSpeeds ? -.5 : -1,
                -.5 => -1,
                -1 => -2,
                -2 => -4,
                -4 => -8,
                -8 => -16,
                -16 => -32,
                -32 => -64,
                -64 => -128,
                _ => _monitorPlaybackManager.Speed,
            };

            return newSpeed;
        }

        /// <summary>
        /// Mirror of DecrementPlaySpeed, one step toward faster forward. With fractional speeds on,
        /// the path is -1, -.5, -.25, -.125, .125, .25, .5, 1. With them off, every speed from -1
        /// to .25 jumps to 1. Speed .5 always goes to 1, and 1 goes to 2 up to 128. Speed 128 and
        /// any value missing from the table stay unchanged.
        /// </summary>
        protected double IncrementPlaySpeed(bool includeFractionalSpeeds = false)
        {
            var newSpeed = _monitorPlaybackManager.Speed switch
            {
                64 => 128,
                32 => 64,
                16 => 32,
                8 => 16,
                4 => 8,
                2 => 4,
                1 => 2,
                .5 => 1,
                .25 => includeFractionalSpeeds ? .5 : 1,
                .125 => includeFractionalSpeeds ? .25 : 1,
                0 => includeFractionalSpeeds ? .125 : 1,
                -.125 => includeFractionalSpeeds ? .125 : 1,
                -.25 => includeFractionalSpeeds ? -.125 : 1,
                -.5 => includeFractionalSpeeds ? -.25 : 1,
                -1 => includeFractionalSpeeds ? -.5 : 1,
                -2 => -1,
                -4 => -2,
                -8 => -4,
                -16 => -8,
                -32 => -16,
                -64 => -32,
                -128 => -64,
                _ => _monitorPlaybackManager.Speed,
            };

            return newSpeed;
        }

        #endregion

        /// <summary>
        /// Each default command below writes a warning naming itself and changes nothing. The Task
        /// methods return an already completed task, so callers can await any state the same way.
        /// </summary>
        public virtual ISerPlaybackState GetPlaybackState()
        {
            Log.Warn($"Unable to {nameof(GetPlaybackState)}, not implemented");
            return null;
        }

        public virtual Task DecrementSpeed(bool includeFractionalSpeeds = false, bool giveUserFeedback = false, bool cycleAllPlaybackSpeeds = false)
        {
            Log.Warn($"Unable to {nameof(DecrementSpeed)}, not implemented");
            return Task.CompletedTask;
        }

        public virtual Task GoLive(bool giveUserFeedback = false)
        {
            Log.Warn($"Unable to {nameof(GoLive)}, not implemented");
            return Task.CompletedTask;
        }

        public virtual Task IncrementSpeed(bool includeFractionalSpeeds = false, bool giveUserFeedback = false, bool cycleAllPlaybackSpeeds = false)
        {
            Log.Warn($"Unable to {nameof(IncrementSpeed)}, not implemented");
            return Task.CompletedTask;
        }

        public virtual Task JumpToNextClipAsync(bool giveUserFeedback = false)
        {
            Log.Warn($"Unable to {nameof(JumpToNextClipAsync)}, not implemented");
            return Task.CompletedTask;
        }

        public virtual Task JumpToPreviousClipAsync(bool giveUserFeedback = false)
        {
            Log.Warn($"Unable to {nameof(JumpToPreviousClipAsync)}, not implemented");
            return Task.CompletedTask;
        }

        public virtual Task JumpToTime(DateTime positionUtc)
        {
            Log.Warn($"Unable to {nameof(JumpToTime)}, not implemented");
            return Task.CompletedTask;
        }

        public virtual Task Pause(bool giveUserFeedback = false)
        {
            Log.Warn($"Unable to {nameof(Pause)}, not implemented");
            return Task.CompletedTask;
        }

        public virtual Task Play(bool giveUserFeedback = false)
        {
            Log.Warn($"Unable to {nameof(Play)}, not implemented");
            return Task.CompletedTask;
        }

        public virtual Task Play(double speed, bool giveUserFeedback = false)
        {
            Log.Warn($"Unable to {nameof(Play)}, not implemented");
            return Task.CompletedTask;
        }

        public virtual Task Play(PlayParameter param, bool giveUserFeedback = false)
        {
            Log.Warn($"Unable to {nameof(Play)}, not implemented");
            return Task.CompletedTask;
        }

        public virtual Task PlayReverse(bool giveUserFeedback = false)
        {
            Log.Warn($"Unable to {nameof(PlayReverse)}, not implemented");
            return Task.CompletedTask;
        }

        /// <summary>
        /// In this default, autoGoLive has no effect; only overrides decide what it does.
        /// </summary>
        public virtual Task Seek(DateTime positionUtc, bool autoGoLive = true)
        {
            Log.Warn($"Unable to {nameof(Seek)}, not implemented");
            return Task.CompletedTask;
        }

        public virtual Task SkipBack(bool giveUserFeedback = false)
        {
            Log.Warn($"Unable to {nameof(SkipBack)}, not implemented");
            return Task.CompletedTask;
        }

        public virtual Task SkipMinutes(int minutes, bool giveUserFeedback = false)
        {
            Log.Warn($"Unable to {nameof(SkipMinutes)}, not implemented");
            return Task.CompletedTask;
        }

        public virtual Task SkipSeconds(int seconds, bool giveUserFeedback = false)
        {
            Log.Warn($"Unable to {nameof(SkipSeconds)}, not implemented");
            return Task.CompletedTask;
        }

        public virtual Task StepBack(bool giveUserFeedback = false)
        {
            Log.Warn($"Unable to {nameof(StepBack)}, not implemented");
            return Task.CompletedTask;
        }

        public virtual Task StepForward(bool giveUserFeedback = false)
        {
            Log.Warn($"Unable to {nameof(StepForward)}, not implemented");
            return Task.CompletedTask;
        }

        /// <summary>
        /// The base holds nothing to release; overrides release their own subscriptions and
        /// references.
        /// </summary>
        public virtual void Dispose()
        {
        }
    }
}
