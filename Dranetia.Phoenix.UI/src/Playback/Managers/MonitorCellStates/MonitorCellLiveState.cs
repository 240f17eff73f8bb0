using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Playback.Managers.MonitorCellStates;
using System;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Playback.Managers.MonitorCellStates
{
    internal class MonitorCellLiveState : MonitorCellBaseState
    {
        /// <summary>
        /// Live has no frame stepping, and there is no live-specific Play or IncrementSpeed. Those
        /// calls fall to the base state.
        /// </summary>
        public override VcrMode CurrentVcrMode => VcrMode.Live;

        #region Constructor

        public MonitorCellLiveState(MonitorCellPlaybackManager playbackManager) : base(playbackManager)
        {

        }

        #endregion

        #region Methods - Public

        /// <summary>
        /// Slowing down from live turns the cell into recorded playback at the adjusted current
        /// time.
        /// </summary>
        public async override Task DecrementSpeed(bool includeFractionalSpeeds = false, bool giveUserFeedback = false, bool cycleAllPlaybackSpeeds = false)
        {
            var serMonitorCell = await GetCell();
            if (serMonitorCell != null)
            {
                // Change Status
                _monitorPlaybackManager.MonitorCellState = _monitorPlaybackManager.RecordedState;

                // Adjust cell settings
                serMonitorCell.Time = await AdjustedTime();
                serMonitorCell.Speed = DecrementPlaySpeed(includeFractionalSpeeds);

                await SaveCellState(serMonitorCell);
            }
            else
            {
                Log.Warn("Unable to DecrementSpeed, cell not found");
            }
        }

        /// <summary>
        /// Delegates to Seek with autoGoLive on, so a target near now does nothing.
        /// </summary>
        public override async Task JumpToTime(DateTime positionUtc)
        {
            var serMonitorCell = await GetCell();
            if(serMonitorCell != null)
            {
                await Seek(positionUtc);
            }
            else
            {
                Log.Warn("Unable to JumpToTime, cell not found");
            }
        }

        /// <summary>
        /// Pausing live freezes the cell at the current wall-clock time with speed 0.
        /// </summary>
        public override async Task Pause(bool giveUserFeedback = false)
        {
            var serMonitorCell = await GetCell();
            if (serMonitorCell != null)
            {
                // Change Status
                _monitorPlaybackManager.MonitorCellState = _monitorPlaybackManager.PausedState;

                // Adjust cell settings
                serMonitorCell.Time = DateTime.UtcNow;
                serMonitorCell.Speed = 0;

                await SaveCellState(serMonitorCell);
            }
            else
            {
                Log.Warn("Unable to Pause, cell not found");
            }
        }

        /// <summary>
        /// Reverse play starts from now, because live has no stored position.
        /// </summary>
        public override async Task PlayReverse(bool giveUserFeedback = false)
        {
            var serMonitorCell = await GetCell();
            if (serMonitorCell != null)
            {
                // Change Status
                _monitorPlaybackManager.MonitorCellState = _monitorPlaybackManager.RecordedState;

                // Adjust cell settings
                serMonitorCell.Time = DateTime.UtcNow;
                serMonitorCell.Speed = -1f;

                await SaveCellState(serMonitorCell);
            }
            else
            {
                Log.Warn("Unable to PlayReverse, cell not found");
            }
        }

        public override async Task Seek(DateTime positionUtc, bool autoGoLive = true)
        {
            var serMonitorCell = await GetCell();
            if (serMonitorCell != null)
            {
                // When the target is near now and auto live is on, the cell is already live, so
                // nothing is saved and no state change happens.
                if (!(IsWithinLiveThreshold(positionUtc) && autoGoLive))
                {
                    // Change Status
                    _monitorPlaybackManager.MonitorCellState = _monitorPlaybackManager.RecordedState;

                    // Adjust cell settings
                    serMonitorCell.Time = positionUtc;
                    // Leaving live always plays forward at normal speed, whatever the previous
                    // speed was.
                    serMonitorCell.Speed = 1f;

                    await SaveCellState(serMonitorCell);
                }
            }
            else
            {
                Log.Warn("Unable to Seek, cell not found");
            }
        }

        /// <summary>
        /// A live cell normally has no time, so this seeks to 30 seconds before now and enters
        /// recorded playback.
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

                await Seek(sourceTime);
            }
            else
            {
                Log.Warn("Unable to SkipBack, cell not found");
            }
        }

        public override async Task SkipMinutes(int minutes, bool giveUserFeedback = false)
        {
            // Converts to seconds. For example, 2 minutes becomes 120 seconds. Very large counts
            // overflow int.
            await SkipSeconds(minutes * 60, giveUserFeedback);
        }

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

                await Seek(sourceTime);
            }
            else
            {
                Log.Warn("Unable to SkipSeconds, cell not found");
            }
        }

        public override async Task StepBack(bool giveUserFeedback = false)
        {
            // Change Status
            var serMonitorCell = await GetCell();
            if (serMonitorCell != null)
            {
                _monitorPlaybackManager.MonitorCellState = _monitorPlaybackManager.FrameRevState;

                // Adjust cell settings
                var sourceTime = DateTime.UtcNow;
                if (serMonitorCell.Time != null)
                {
                    sourceTime = serMonitorCell.Time.Value;
                }
                // Steps to 500 ms before now, or before the cell's time if it has one, and freezes
                // there with speed 0.
                serMonitorCell.Time = sourceTime.AddMilliseconds(-500);
                serMonitorCell.Speed = 0;

                await SaveCellState(serMonitorCell);
            }
            else
            {
                Log.Warn("Unable to StepBack, cell not found");
            }
        }

        #endregion
    }
}
