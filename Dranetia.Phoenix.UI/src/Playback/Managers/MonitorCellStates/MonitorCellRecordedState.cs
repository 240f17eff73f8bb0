using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Serenity.Interfaces;
using System;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Playback.Managers.MonitorCellStates
{
    internal class MonitorCellRecordedState : MonitorCellBaseState
    {
        /// <summary>
        /// Recorded video can be frame-stepped, so this is enabled.
        /// </summary>
        public override bool AllowFrameStepping => true;

        public MonitorCellRecordedState(MonitorCellPlaybackManager playbackManager) : base(playbackManager)
        {

        }

        /// <summary>
        /// Reports fast forward or fast reverse when the speed counts as fast. Any other speed,
        /// including slow or normal reverse, reports Playing.
        /// </summary>
        public override VcrMode CurrentVcrMode
        {
            get
            {
                var mode = VcrMode.Playing;
                if (IsPlayingFwdFast)
                {
                    mode = VcrMode.FastPlayFwd;
                }
                else if (IsPlayingRevFast)
                {
                    mode = VcrMode.FastPlayRev;
                }

                return mode;
            }
        }

        #region Methods - Public

        /// <summary>
        /// The state does not change here. Speed moves one step down from the adjusted current
        /// position.
        /// </summary>
        public override async Task DecrementSpeed(bool includeFractionalSpeeds = false, bool giveUserFeedback = false, bool cycleAllPlaybackSpeeds = false)
        {
            var serMonitorCell = await GetCell();
            if (serMonitorCell != null)
            {
                // Adjust cell settings
                serMonitorCell.Time = await AdjustedTime();
                // Stepping down may pass through zero or go negative, depending on
                // DecrementPlaySpeed. The state stays recorded either way.
                serMonitorCell.Speed = DecrementPlaySpeed(includeFractionalSpeeds);

                await SaveCellState(serMonitorCell);
            }
            else
            {
                Log.Warn("Unable to DecrementSpeed, cell not found");
            }
        }

        public override async Task GoLive(bool giveUserFeedback = false)
        {
            var serMonitorCell = await GetCell();
            if (serMonitorCell != null)
            {
                _monitorPlaybackManager.MonitorCellState = _monitorPlaybackManager.LiveState;

                // Adjust cell settings
                serMonitorCell.Time = null;
                serMonitorCell.Speed = 1;

                await SaveCellState(serMonitorCell);
            }
            else
            {
                Log.Warn("Unable to GoLive, cell not found");
            }
        }

        /// <summary>
        /// Speed moves one step up without changing state. Time is captured first so the new speed
        /// starts from the position now shown.
        /// </summary>
        public override async Task IncrementSpeed(bool includeFractionalSpeeds = false, bool giveUserFeedback = false, bool cycleAllPlaybackSpeeds = false)
        {
            var serMonitorCell = await GetCell();
            if (serMonitorCell != null)
            {
                // Adjust cell settings
                serMonitorCell.Time = await AdjustedTime();
                serMonitorCell.Speed = IncrementPlaySpeed(includeFractionalSpeeds);

                await SaveCellState(serMonitorCell);
            }
            else
            {
                Log.Warn("Unable to IncrementSpeed, cell not found");
            }
        }

        /// <summary>
        /// A jump near now goes live. Otherwise the cell stays recorded at the target with its
        /// current speed.
        /// </summary>
        public override async Task JumpToTime(DateTime positionUtc)
        {
            var serMonitorCell = await GetCell();
            if(serMonitorCell != null)
            {
                if (IsWithinLiveThreshold(positionUtc))
                {
                    _monitorPlaybackManager.MonitorCellState = _monitorPlaybackManager.LiveState;

                    // Adjust cell settings
                    serMonitorCell.Time = null;
                    serMonitorCell.Speed = 1;
                }
                else
                {
                    // Adjust cell settings
                    serMonitorCell.Time = positionUtc;
                    serMonitorCell.Speed = Speed;
                }

                await SaveCellState(serMonitorCell);
            }
            else
            {
                Log.Warn("Unable to JumpToTime, cell not found");
            }
        }

        /// <summary>
        /// Pausing captures the adjusted position so the frozen frame matches what was on screen.
        /// </summary>
        public override async Task Pause(bool giveUserFeedback = false)
        {
            var serMonitorCell = await GetCell();
            if (serMonitorCell != null)
            {
                // Change Status
                _monitorPlaybackManager.MonitorCellState = _monitorPlaybackManager.PausedState;

                // Adjust cell settings
                serMonitorCell.Time = await AdjustedTime();
                serMonitorCell.Speed = 0;

                await SaveCellState(serMonitorCell);
            }
            else
            {
                Log.Warn("Unable to Pause, cell not found");
            }
        }

        /// <summary>
        /// Resumes forward at normal speed from the adjusted current position.
        /// </summary>
        public override async Task Play(bool giveUserFeedback = false)
        {
            var serMonitorCell = await GetCell();
            if (serMonitorCell != null)
            {
                // Adjust cell settings
                serMonitorCell.Time = await AdjustedTime();
                serMonitorCell.Speed = 1f;

                await SaveCellState(serMonitorCell);
            }
            else
            {
                Log.Warn("Unable to Play, cell not found");
            }
        }

        /// <summary>
        /// The speed is stored unchecked. Zero stops the video without entering the paused state.
        /// </summary>
        public override async Task Play(double speed, bool giveUserFeedback = false)
        {
            var serMonitorCell = await GetCell();
            if (serMonitorCell != null)
            {
                // Adjust cell settings
                serMonitorCell.Time = await AdjustedTime();
                serMonitorCell.Speed = speed;

                await SaveCellState(serMonitorCell);
            }
            else
            {
                Log.Warn("Unable to Play, cell not found");
            }
        }

        public override async Task Play(PlayParameter param, bool giveUserFeedback = false)
        {
            var serMonitorCell = await GetCell();
            if (serMonitorCell != null)
            {
                // Adjust cell settings
                serMonitorCell.Time = await AdjustedTime();
                serMonitorCell.Speed = param.Speed;

                await SaveCellState(serMonitorCell);
            }
            else
            {
                Log.Warn("Unable to Play, cell not found");
            }
        }

        public override async Task PlayReverse(bool giveUserFeedback = false)
        {
            var serMonitorCell = await GetCell();
            if (serMonitorCell != null)
            {
                // Adjust cell settings
                serMonitorCell.Time = await AdjustedTime();
                serMonitorCell.Speed = -1f;

                await SaveCellState(serMonitorCell);
            }
            else
            {
                Log.Warn("Unable to PlayReverse, cell not found");
            }
        }

        /// <summary>
        /// Same rule as the paused state: live only when the target is near now and autoGoLive is
        /// true.
        /// </summary>
        public override async Task Seek(DateTime positionUtc, bool autoGoLive = true)
        {
            var serMonitorCell = await GetCell();
            if (serMonitorCell != null)
            {
                if (IsWithinLiveThreshold(positionUtc) && autoGoLive)
                {
                    _monitorPlaybackManager.MonitorCellState = _monitorPlaybackManager.LiveState;

                    // Adjust cell settings
                    serMonitorCell.Time = null;
                    serMonitorCell.Speed = 1;
                }
                else
                {
                    // Adjust cell settings
                    serMonitorCell.Time = positionUtc;
                    serMonitorCell.Speed = Speed;
                }

                await SaveCellState(serMonitorCell);
            }
            else
            {
                Log.Warn("Unable to Seek, cell not found");
            }
        }

        /// <summary>
        /// The new position is 30 seconds before the cell's time. Seek may still switch the cell to
        /// live.
        /// </summary>
        public override async Task SkipBack(bool giveUserFeedback = false)
        {
            var serMonitorCell = await GetCell();
            if (serMonitorCell != null)
            {
                var sourceTime = DateTime.UtcNow;
                if (serMonitorCell.Time != null)
                {
                    sourceTime = serMonitorCell.Time.Value;
                }
                sourceTime = sourceTime.AddSeconds(-30);

                serMonitorCell.Speed = Speed;
                await Seek(sourceTime);
            }
            else
            {
                Log.Warn("Unable to SkipBack, cell not found");
            }
        }

        /// <summary>
        /// A negative count skips backward. The cell keeps its current speed unless Seek goes live.
        /// </summary>
        public override async Task SkipMinutes(int minutes, bool giveUserFeedback = false)
        {
            var serMonitorCell = await GetCell();
            if (serMonitorCell != null)
            {
                var sourceTime = DateTime.UtcNow;
                if (serMonitorCell.Time != null)
                {
                    sourceTime = serMonitorCell.Time.Value;
                }
                sourceTime = sourceTime.AddMinutes(minutes);

                serMonitorCell.Speed = Speed;
                await Seek(sourceTime);
            }
            else
            {
                Log.Warn("Unable to SkipMinutes, cell not found");
            }

        }

        /// <summary>
        /// A negative count skips backward. For example, -10 from 10:00:00 lands on 09:59:50.
        /// </summary>
        public override async Task SkipSeconds(int seconds, bool giveUserFeedback = false)
        {
            var serMonitorCell = await GetCell();
            if (serMonitorCell != null)
            {
                var sourceTime = DateTime.UtcNow;
                if (serMonitorCell.Time != null)
                {
                    sourceTime = serMonitorCell.Time.Value;
                }
                sourceTime = sourceTime.AddSeconds(seconds);

                serMonitorCell.Speed = Speed;
                await Seek(sourceTime);
            }
            else
            {
                Log.Warn("Unable to SkipSeconds, cell not found");
            }
        }

        public override async Task StepBack(bool giveUserFeedback = false)
        {
            var serMonitorCell = await GetCell();
            if (serMonitorCell != null)
            {
                // Change Status
                _monitorPlaybackManager.MonitorCellState = _monitorPlaybackManager.FrameRevState;

                // Adjust cell settings
                var sourceTime = DateTime.UtcNow;
                if (serMonitorCell.Time != null)
                {
                    sourceTime = serMonitorCell.Time.Value;
                }
                serMonitorCell.Time = sourceTime.AddMilliseconds(-500);
                // Frame stepping freezes the video, so speed is 0 while stepping from recorded
                // playback.
                serMonitorCell.Speed = 0;

                await SaveCellState(serMonitorCell);
            }
            else
            {
                Log.Warn("Unable to StepBack, cell not found");
            }
        }

        public override async Task StepForward(bool giveUserFeedback = false)
        {
            var serMonitorCell = await GetCell();
            if (serMonitorCell != null)
            {
                // Change Status
                _monitorPlaybackManager.MonitorCellState = _monitorPlaybackManager.FrameFwdState;

                // Adjust cell settings
                var sourceTime = DateTime.UtcNow;
                if (serMonitorCell.Time != null)
                {
                    sourceTime = serMonitorCell.Time.Value;
                }
                // For example, 12:00:00.000 becomes 12:00:00.250.
                serMonitorCell.Time = sourceTime.AddMilliseconds(250);  /* Hardcoded the growth to 250ms */
                serMonitorCell.Speed = 0;

                await SaveCellState(serMonitorCell);
            }
            else
            {
                Log.Warn("Unable to StepForward, cell not found");
            }
        }

        #endregion
    }
}
