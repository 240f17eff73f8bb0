/*
 * Defines a playback controller over a group of playback-capable items, which are listed in
 * PlaybackGroup, on a shared timeline. Its state is the VCR mode, the DateTimeRange, the Position
 * and the Speed. Asynchronous commands such as Play, Pause, skips, steps, speed changes, Seek and
 * GoLive act on that state. Events are declared for changes to the range, position and VCR mode,
 * and for range restrictions, jumps and command feedback. GetPlaybackState captures the state and
 * RestorePlaybackState puts it back, while StartSuspendCommands holds commands off.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using NodaTime;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Playback.Managers;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Playback.Managers
{
    public interface IPlaybackManager : IDisposable
    {
        /// <summary>
        /// The property setter is synchronous. SetCurrentVcrModeAsync returns a Task, so callers
        /// can await the mode change.
        /// </summary>
        VcrMode CurrentVcrMode { get; set; }
        Task SetCurrentVcrModeAsync(VcrMode value);
        DateTimeRange Range { get; set; }
        DateTime Position { get; set; }
        double Speed { get; set; }
        bool IsCurrentTimeIndicatorActive { get; }
        double PlaybackScopeInMinutes { get; set; }
        bool CanChangeRange { get; set; }
        /// <summary>
        /// The methods from here through GoLive, and both clip jumps, carry a giveUserFeedback flag
        /// that defaults to false.
        /// </summary>
        Task SkipBack(bool giveUserFeedback = false);
        Task SkipMinutes(int minutes, bool giveUserFeedback = false);
        Task SkipSeconds(int seconds, bool giveUserFeedback = false);
        Task StepBack(bool giveUserFeedback = false);
        Task PlayReverse(bool giveUserFeedback = false);
        Task Play(double speed, bool giveUserFeedback = false);
        Task Play(bool giveUserFeedback = false);
        Task Play(PlayParameter param, bool giveUserFeedback = false);
        Task Pause(bool giveUserFeedback = false);
        Task IncrementSpeed(bool includeFractionalSpeeds = false, bool giveUserFeedback = false, bool cycleAllPlaybackSpeeds = false);
        Task DecrementSpeed(bool includeFractionalSpeeds = false, bool giveUserFeedback = false, bool cycleAllPlaybackSpeeds = false);
        Task StepForward(bool giveUserFeedback = false);
        Task GoLive(bool giveUserFeedback = false);
        /// <summary>
        /// Seek takes autoGoLive, which defaults to true. JumpToTime has no such option.
        /// </summary>
        Task Seek(DateTime positionUtc, bool autoGoLive = true);
        Task JumpToTime(DateTime positionUtc);
        Task JumpToPreviousClipAsync(bool giveUserFeedback = false);
        Task JumpToNextClipAsync(bool giveUserFeedback = false);
        void InitializeTimers();
        bool IsBlockedForRebuffering { get; }
        /// <summary>
        /// StartBuffering takes an Instant. BufferingUpdate reports a percentage for one playback
        /// item.
        /// </summary>
        void StartBuffering(Instant blockAtTimestamp);
        void BufferingUpdate(ICanDoPlayback videoCellViewModel, int percentBuffered);
        event DateTimeRangeChangedHandler DateTimeRangeChangedEvent;
        event PositionChangedHandler PositionChangedEvent;
        event VcrModeChangedHandler VcrModeChangedEvent;
        event DateTimeRangeRestrictedHandler DateTimeRangeRestrictedEvent;
        event JumpedToTimeHandler JumpedToTimeEvent;
        event PlaybackCommandFeedbackChangedHandler PlaybackCommandFeedbackChanged;
        bool IsInControl { get; set; }
        /// <summary>
        /// force defaults to true and usePlaybackLockDuration defaults to false. The returned bool
        /// gives the outcome of the restore.
        /// </summary>
        Task<bool> RestorePlaybackState(ISerPlaybackState playbackState, bool force = true, bool usePlaybackLockDuration = false);
        ISerPlaybackState GetPlaybackState();
        string Key { get; set; }
        bool GetClipExistsAtPosition(DateTime position, string dataSourceId = null);
        IPlaybackScrubberViewModel ScrubberViewModel { get; set; }
        bool AllowFrameStepping { get; }
        void UpdateAllowFrameStepping();
        bool SuspendCommands { get; }
        /// <summary>
        /// Returns an IDisposable, next to the read-only SuspendCommands property.
        /// </summary>
        IDisposable StartSuspendCommands();
        IPlaybackCommands UICommands { get; }
        bool HasPlaybackPermission { get; }
        IList<ICanDoPlayback> PlaybackGroup { get; }
    }
}
