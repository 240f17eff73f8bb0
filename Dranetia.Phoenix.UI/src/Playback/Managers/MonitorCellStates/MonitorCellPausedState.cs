using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Playback.Managers.MonitorCellStates;
using System;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Playback.Managers.MonitorCellStates
{
    /// <summary>
    /// Specific State behavior for paused mode
    /// </summary>
    internal class MonitorCellPausedState : MonitorCellBaseState
    {
        /// <summary>
        /// Paused video can be stepped a frame at a time, so frame stepping is enabled here.
        /// </summary>
        public override bool AllowFrameStepping => true;

        public override VcrMode CurrentVcrMode => VcrMode.Paused;

        #region Constructor

        public MonitorCellPausedState(MonitorCellPlaybackManager playbackManager) : base(playbackManager)
        {

        }

        #endregion

        #region Methods - Public

        /// <summary>
        /// Slowing down from pause resumes recorded playback at the current position with the next
        /// lower speed, so the cell moves to the recorded state.
        /// </summary>
        public override async Task DecrementSpeed(bool includeFractionalSpeeds = false, bool giveUserFeedback = false, bool cycleAllPlaybackSpeeds = false)
        {
            var serMonitorCell = await GetCell();
            if (serMonitorCell != null)
            {
                // Change Status
                _monitorPlaybackManager.MonitorCellState = _monitorPlaybackManager.RecordedState;

                // Adjust cell settings
                serMonitorCell.Time = await AdjustedTime();
                // DecrementPlaySpeed picks the next lower speed. Fractional speeds below 1 are
                // used only when includeFractionalSpeeds is true.
                serMonitorCell.Speed = DecrementPlaySpeed(includeFractionalSpeeds);

                await SaveCellState(serMonitorCell);
            }
            else
            {
                Log.Warn("Unable to DecrementSpeed, cell not found");
            }
        }

        /// <summary>
        /// Going live drops the saved time and resets speed to 1, so the cell shows the live stream
        /// again.
        /// </summary>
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
        /// Speeding up from pause resumes recorded playback at the current position with the next
        /// higher speed.
        /// </summary>
        public override async Task IncrementSpeed(bool includeFractionalSpeeds = false, bool giveUserFeedback = false, bool cycleAllPlaybackSpeeds = false)
        {
            var serMonitorCell = await GetCell();
            if (serMonitorCell != null)
            {
                // Change Status
                _monitorPlaybackManager.MonitorCellState = _monitorPlaybackManager.RecordedState;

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
        /// A jump close enough to now goes live. Any other jump resumes recorded playback at the
        /// target with the state's current Speed.
        /// </summary>
        public override async Task JumpToTime(DateTime positionUtc)
        {
            var serMonitorCell = await GetCell();
            if(serMonitorCell != null)
            {
                // Unlike Seek, a jump goes live whenever the target is inside the live threshold.
                // No flag can turn this off.
                if (IsWithinLiveThreshold(positionUtc))
                {
                    _monitorPlaybackManager.MonitorCellState = _monitorPlaybackManager.LiveState;

                    // Adjust cell settings
                    serMonitorCell.Time = null;
                    serMonitorCell.Speed = 1;
                }
                else
                {
                    _monitorPlaybackManager.MonitorCellState = _monitorPlaybackManager.RecordedState;
                    serMonitorCell.Time = positionUtc;
                    // Speed is the state's current speed, not the cell's, so the new position
                    // plays at whatever speed is already in effect.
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
        /// Resuming keeps the paused position and plays forward at normal speed.
        /// </summary>
        public override async Task Play(bool giveUserFeedback = false)
        {
            var serMonitorCell = await GetCell();
            if (serMonitorCell != null)
            {
                // Change Status
                _monitorPlaybackManager.MonitorCellState = _monitorPlaybackManager.RecordedState;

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
        /// The caller's speed is stored unchecked. A negative value plays backward and zero leaves
        /// the video still while the state is recorded.
        /// </summary>
        public override async Task Play(double speed, bool giveUserFeedback = false)
        {
            var serMonitorCell = await GetCell();
            if (serMonitorCell != null)
            {
                // Change Status
                _monitorPlaybackManager.MonitorCellState = _monitorPlaybackManager.RecordedState;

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

        /// <summary>
        /// Same as Play(speed), with the speed taken from the parameter object.
        /// </summary>
        public override async Task Play(Dranetia.Phoenix.DataTypes.Streaming.PlayParameter param, bool giveUserFeedback = false)
        {
            var serMonitorCell = await GetCell();
            if (serMonitorCell != null)
            {
                // Change Status
                _monitorPlaybackManager.MonitorCellState = _monitorPlaybackManager.RecordedState;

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

        /// <summary>
        /// Reverse play starts from the paused position at speed -1.
        /// </summary>
        public override async Task PlayReverse(bool giveUserFeedback = false)
        {
            var serMonitorCell = await GetCell();
            if (serMonitorCell != null)
            {
                // Change Status
                _monitorPlaybackManager.MonitorCellState = _monitorPlaybackManager.RecordedState;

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
        /// Live is chosen only when the target is inside the live threshold and autoGoLive is true.
        /// Otherwise the cell plays recorded video from the target.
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
                    _monitorPlaybackManager.MonitorCellState = _monitorPlaybackManager.RecordedState;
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
        /// Skips back 30 seconds from the cell's time. A cell with no time counts from now, so it
        /// lands 30 seconds before now.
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

                // Seek saves the cell it loads itself. This assignment only matters if GetCell
                // returns this same object.
                serMonitorCell.Speed = Speed;
                // Seek may go live or switch to recorded, so skipping from pause never stays
                // paused.
                await Seek(sourceTime);
            }
            else
            {
                Log.Warn("Unable to SkipBack, cell not found");
            }
        }

        /// <summary>
        /// A negative count skips backward. For example, -5 from 10:00:00 lands on 09:55:00, and a
        /// skip that ends near now may go live.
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
        /// A negative count skips backward, as in SkipMinutes. A cell with no time counts from now.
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

        /// <summary>
        /// Steps back 500 ms and enters the reverse frame-step state. Speed stays at the state's
        /// value, but the live and recorded states force it to 0.
        /// </summary>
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
                // The step is 500 ms. For example, 12:00:00.000 becomes 11:59:59.500.
                serMonitorCell.Time = sourceTime.AddMilliseconds(-500);
                serMonitorCell.Speed = Speed;

                await SaveCellState(serMonitorCell);
            }
            else
            {
                Log.Warn("Unable to StepBack, cell not found");
            }
        }

        /// <summary>
        /// Steps forward 250 ms and enters the forward frame-step state. The forward step is half
        /// the size of the back step.
        /// </summary>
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
                serMonitorCell.Time = sourceTime.AddMilliseconds(250);  /* Hardcoded the growth to 250ms */
                serMonitorCell.Speed = Speed;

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
