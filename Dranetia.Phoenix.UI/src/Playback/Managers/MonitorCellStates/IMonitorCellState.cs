/*
 * Defines one state of a monitor cell's playback. It repeats each transport method of
 * IPlaybackManager with the same parameters and defaults, and adds GetPlaybackState and
 * IDisposable. It has none of the manager's state properties, events, timers or buffering members,
 * so it covers only commands and state capture.
 */
using System;
using System.Threading.Tasks;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Playback.Managers.MonitorCellStates
{
    internal interface IMonitorCellState : IDisposable
    {
        Task DecrementSpeed(bool includeFractionalSpeeds = false, bool giveUserFeedback = false, bool cycleAllPlaybackSpeeds = false);
        ISerPlaybackState GetPlaybackState();
        Task GoLive(bool giveUserFeedback = false);
        Task IncrementSpeed(bool includeFractionalSpeeds = false, bool giveUserFeedback = false, bool cycleAllPlaybackSpeeds = false);
        Task JumpToNextClipAsync(bool giveUserFeedback = false);
        Task JumpToPreviousClipAsync(bool giveUserFeedback = false);
        Task JumpToTime(DateTime positionUtc);
        Task Pause(bool giveUserFeedback = false);
        Task Play(bool giveUserFeedback = false);
        Task Play(double speed, bool giveUserFeedback = false);
        Task Play(PlayParameter param, bool giveUserFeedback = false);
        Task PlayReverse(bool giveUserFeedback = false);
        Task Seek(DateTime positionUtc, bool autoGoLive = true);
        Task SkipBack(bool giveUserFeedback = false);
        Task SkipMinutes(int minutes, bool giveUserFeedback = false);
        Task SkipSeconds(int seconds, bool giveUserFeedback = false);
        Task StepBack(bool giveUserFeedback = false);
        Task StepForward(bool giveUserFeedback = false);
    }
}
