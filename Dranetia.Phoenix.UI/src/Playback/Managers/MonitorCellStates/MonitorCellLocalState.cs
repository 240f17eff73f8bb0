/*
 * Adapts the cell-state interface to an IPlaybackManager for local playback, forwarding each
 * command and query to it unchanged. The manager may be null, or may be cleared by Dispose; in
 * that case the commands complete without effect and the queries return false, 0 or null. Unlike
 * the base class, a missing manager logs no warning. The constructor subscribes to the manager's
 * VCR-mode change and re-raises it as this state's own parameterless event. Dispose removes that
 * subscription and drops the manager, after which the state behaves as invalid.
 */
using System;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Playback.Managers.MonitorCellStates
{
    /// <summary>
    /// Manages a state of a video cell used to playback local playback
    /// </summary>
    internal class MonitorCellLocalState : MonitorCellBaseState
    {
        /// <summary>
        /// Null when there is no local playback or after Dispose, which is why every member checks
        /// it.
        /// </summary>
        private IPlaybackManager _playbackManager;

        #region Properties

        public override bool IsPlaying => IsPlayingFwd || IsPlayingRev;
        /// <summary>
        /// With no manager, the null-conditional yields a null speed, and comparing null with a
        /// number is false, so every playing flag is false.
        /// </summary>
        public override bool IsPlayingFwd => _playbackManager?.Speed == 1;
        public override bool IsPlayingFwdFast => _playbackManager?.Speed > 1;
        public override bool IsPlayingRev => _playbackManager?.Speed == -1;
        public override bool IsPlayingRevFast => _playbackManager?.Speed < -1;
        public override bool AllowFrameStepping => _playbackManager?.AllowFrameStepping ?? false;
        /// <summary>
        /// With no manager, this falls back to the enum's zero value.
        /// </summary>
        public override VcrMode CurrentVcrMode => _playbackManager?.CurrentVcrMode ?? 0;

        /// <summary>
        /// Reads the local manager's speed, not the cell's stored speed used by the base property.
        /// </summary>
        public override double Speed => _playbackManager?.Speed ?? 0;
        public bool IsValid => _playbackManager != null;

        #endregion

        #region Constructor

        /// <summary>
        /// Subscribes only when a manager is given. Through the subscription the manager holds a
        /// reference to this state until Dispose removes it.
        /// </summary>
        public MonitorCellLocalState(MonitorCellPlaybackManager monitorPlaybackManager, IPlaybackManager playbackManager)
            : base(monitorPlaybackManager)
        {
            _playbackManager = playbackManager;

            if (IsValid)
            {
                _playbackManager.VcrModeChangedEvent += PlaybackManager_VcrModeChangedEvent;
            }
        }

        #endregion

        /// <summary>
        /// The VCR-mode arguments are dropped, and the sender is this state, so listeners must read
        /// CurrentVcrMode themselves.
        /// </summary>
        private void PlaybackManager_VcrModeChangedEvent(VcrModeEventArgs args)
        {
            VcrModeChangedEvent?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler VcrModeChangedEvent;

        /// <summary>
        /// This method and the commands after it follow one pattern: forward the call with its
        /// arguments unchanged when a manager exists, and otherwise finish at once with no effect.
        /// </summary>
        public override async Task DecrementSpeed(bool includeFractionalSpeeds = false, bool giveUserFeedback = false, bool cycleAllPlaybackSpeeds = false)
        {
            if (_playbackManager != null)
            {
                await _playbackManager.DecrementSpeed(includeFractionalSpeeds, giveUserFeedback, cycleAllPlaybackSpeeds);
            }
        }

        /// <summary>
        /// Returns null when there is no manager.
        /// </summary>
        public override ISerPlaybackState GetPlaybackState()
        {
            return _playbackManager?.GetPlaybackState();
        }

        public override async Task GoLive(bool giveUserFeedback = false)
        {
            if (_playbackManager != null)
            {
                await _playbackManager.GoLive(giveUserFeedback);
            }
        }

        public override async Task IncrementSpeed(bool includeFractionalSpeeds = false, bool giveUserFeedback = false, bool cycleAllPlaybackSpeeds = false)
        {
            if (_playbackManager != null)
            {
                await _playbackManager.IncrementSpeed(includeFractionalSpeeds, giveUserFeedback, cycleAllPlaybackSpeeds);
            }
        }

        public override async Task JumpToNextClipAsync(bool giveUserFeedback = false)
        {
            if (_playbackManager != null)
            {
                await _playbackManager.JumpToNextClipAsync(giveUserFeedback);
            }
        }

        public override async Task JumpToPreviousClipAsync(bool giveUserFeedback = false)
        {
            if (_playbackManager != null)
            {
                await _playbackManager.JumpToPreviousClipAsync(giveUserFeedback);
            }
        }

        public override async Task JumpToTime(DateTime positionUtc)
        {
            if (_playbackManager != null)
            {
                await _playbackManager.JumpToTime(positionUtc);
            }
        }

        public override async Task Pause(bool giveUserFeedback = false)
        {
            if (_playbackManager != null)
            {
                await _playbackManager.Pause(giveUserFeedback);
            }
        }

        public override async Task Play(bool giveUserFeedback = false)
        {
            if (_playbackManager != null)
            {
                await _playbackManager.Play(giveUserFeedback);
            }
        }

        public override async Task Play(double speed, bool giveUserFeedback = false)
        {
            if (_playbackManager != null)
            {
                await _playbackManager.Play(speed, giveUserFeedback);
            }
        }

        public override async Task Play(PlayParameter param, bool giveUserFeedback = false)
        {
            if (_playbackManager != null)
            {
                await _playbackManager.Play(param, giveUserFeedback);
            }
        }

        public override async Task PlayReverse(bool giveUserFeedback = false)
        {
            if (_playbackManager != null)
            {
                await _playbackManager.PlayReverse(giveUserFeedback);
            }
        }

        /// <summary>
        /// autoGoLive is passed through, so the manager decides whether to go live.
        /// </summary>
        public override async Task Seek(DateTime positionUtc, bool autoGoLive = true)
        {
            if (_playbackManager != null)
            {
                await _playbackManager.Seek(positionUtc, autoGoLive);
            }
        }

        public override async Task SkipBack(bool giveUserFeedback = false)
        {
            if (_playbackManager != null)
            {
                await _playbackManager.SkipBack(giveUserFeedback);
            }
        }

        public override async Task SkipMinutes(int minutes, bool giveUserFeedback = false)
        {
            if (_playbackManager != null)
            {
                await _playbackManager.SkipMinutes(minutes, giveUserFeedback);
            }
        }

        public override async Task SkipSeconds(int seconds, bool giveUserFeedback = false)
        {
            if (_playbackManager != null)
            {
                await _playbackManager.SkipSeconds(seconds, giveUserFeedback);
            }
        }

        public override async Task StepBack(bool giveUserFeedback = false)
        {
            if (_playbackManager != null)
            {
                await _playbackManager.StepBack(giveUserFeedback);
            }
        }

        public override async Task StepForward(bool giveUserFeedback = false)
        {
            if (_playbackManager != null)
            {
                await _playbackManager.StepForward(giveUserFeedback);
            }
        }

        /// <summary>
        /// Unsubscribing must come before the field is cleared, since IsValid is false afterwards
        /// and the handler could no longer be removed. A second call sees no manager and only
        /// clears the field again.
        /// </summary>
        public override void Dispose()
        {
            if (IsValid)
            {
                _playbackManager.VcrModeChangedEvent -= PlaybackManager_VcrModeChangedEvent;
            }

            _playbackManager = null;
        }
    }
}
