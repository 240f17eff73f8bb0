using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Timers;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Playback;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.DataTypes.Extensions;
using Dranetia.Phoenix.Interfaces.Devices;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Cell.Playback;
using Dranetia.Phoenix.UI.Playback.Managers.PlaybackRequests;
using Dranetia.Phoenix.UI.Playback.Managers.PlaybackRequests.Decorators;
using Dranetia.Phoenix.UI.Tucson.Properties;
using NodaTime;

namespace Dranetia.Phoenix.UI.Playback.Managers
{
    /// <summary>
    /// The abstract class that defines the functionality for a playback manager.
    /// </summary>
    /// <remarks>
    /// This holds the code for managing the sequencing of playback adapter requests in order to achieve our desired
    /// playback state. This should ideally not be accessed directly from the UI, but instead via the 
    /// <see cref="IPlaybackRequestAbilities"/> interface.
    /// </remarks>
    public abstract class PlaybackManagerCore : SeObservableObject, IDisposable, IPlaybackRequestAbilities
    {
        #region Constants

        /// <summary>
        /// GoLive Timer Lock Duration (in seconds)
        /// </summary>
        protected const int LIVE_TO_PLAYBACK_LOCK_DURATION = 30;

        /// <summary>
        /// Playback Timer Lock Duration (in seconds)
        /// </summary>
        protected const int PLAYBACK_LOCK_DURATION = 1;

        /// <summary>
        /// Time difference (in minutes) between live and a skip target beyond which playback goes live.
        /// </summary>
        private const int TIME_DIFFERENCE = -28;

        /// <summary>
        /// Value to represent one second converted to milliseconds.
        /// </summary>
        protected const double ONE_SECOND_IN_MILLISECONDS = 1000;

        /// <summary>
        /// Value to represent one minute converted to milliseconds.
        /// </summary>
        protected const double ONE_MINUTE_IN_MILLISECONDS = 60000;

        #endregion

        #region Member variables

        /// <summary>
        /// Pipelines that support step back or step forward.
        /// </summary>
        /// <remarks>
        /// This is used to determine whether or not to enable or disable single framing commands.
        /// </remarks>
        private static readonly IList<PipelineType> PIPELINES_THAT_CAN_STEP = new List<PipelineType>
                                                                                  {
                                                                                      PipelineType.Live,
                                                                                      PipelineType.Playback,
                                                                                      PipelineType.Mediaskin,
                                                                                      PipelineType.MvrPlayback,
                                                                                  };

        /// <summary>
        /// Minimum distance of a playback anchor from the current time.
        /// </summary>
        private static readonly TimeSpan MIN_ANCHOR_DISTANCE_FROM_NOW = TimeSpan.FromSeconds(5);

        /// <summary>
        /// PlaybackRequestSequencer
        /// </summary>
        private PlaybackRequestSequencer _playbackRequestSequencer;

        /// <summary>
        /// Unique identifier
        /// </summary>
        protected string _key;

        private double _speed = 1;

        private bool _allowFrameStepping = true;

        private double _bufferingResumeSpeed;

        private readonly object _lock = new object();

        private bool _isInControl;

        /// <summary>
        /// A timer that will pull the playback position periodically to properly handle cases such as a decoder reset.
        /// </summary>
        private Timer _pullPositionTimer;

        /// <summary>
        /// Playback Time
        /// </summary>
        private DateTime _position;

        /// <summary>
        /// VCR Mode
        /// </summary>
        private VcrMode _currentVcrMode;

        private NodaTime.Instant _bufferingAnchor;

        #endregion

        #region Events
        /// <summary>
        /// Occurs when the playback time changes.
        /// </summary>
        public event PositionChangedHandler PositionChangedEvent;

        /// <summary>
        /// Occurs when the VCR mode changes.
        /// </summary>
        public event VcrModeChangedHandler VcrModeChangedEvent;

        /// <summary>
        /// Occurs after a jump to time operation has completed.
        /// </summary>
        public event JumpedToTimeHandler JumpedToTimeEvent;

        /// <summary>
        /// Occurs when playback speed changes.
        /// </summary>
        public event SpeedChangedHandler SpeedChangedEvent;

        #region IPlaybackRequestQueueContainer Implementation

        /// <summary>
        /// The event when playback CommandFeedback changed.
        /// </summary>
        public event PlaybackCommandFeedbackChangedHandler PlaybackCommandFeedbackChanged;

        #endregion
        #endregion

        #region Constructors 

        /// <summary>
        /// Initializes a new instance of the <see cref="PlaybackManagerCore" /> class.
        /// </summary>
        public PlaybackManagerCore()
        {
            this.Position = DateTime.UtcNow;

            this.PlaybackGroup = new ObservableCollection<ICanDoPlayback>();
            //Register to our internal collection of playback members isn't dangerous.
            //(Should have no memory leaks.
            ((ObservableCollection<ICanDoPlayback>)this.PlaybackGroup).CollectionChanged += this.PlaybackGroupCollectionChanged;

            this._playbackRequestSequencer = new PlaybackRequestSequencer();

            //Create a default play parameter.
            this.IsInControl = true;
            this.CurrentPlayParameter = PlayParameter.CreateLivePlayParameter(Settings.Default.LiveBuffer);

            this.InitializeTimers();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets if this manager is disposed
        /// </summary>
        protected bool IsDisposed { get; private set; }

        /// <summary>
        /// Gets or sets the pull position timer lock.
        /// </summary>
        public DateTime? PullPositionTimerLock
        {
            get;
            set;
        }

        public PlayParameter CurrentPlayParameter { get; set; }

        public bool SuspendCommands { get; private set; }

        public VcrMode CurrentVcrMode
        {
            get
            {
                return _currentVcrMode;
            }
            set
            {
                if (Set(ref _currentVcrMode, value))
                {
                    this.CurrentVcrModeChanged();
                }
            }
        }

        public double Speed
        {
            get
            {
                return _speed;
            }
            set
            {
                // Speeds of 1000 or more in either direction are dropped silently. This keeps the
                // timer interval computed in SpeedChanged at one millisecond or more.
                if (value <= -ONE_SECOND_IN_MILLISECONDS ||
                    value >= ONE_SECOND_IN_MILLISECONDS)
                    return; // Ignore nonsense speed, avoid divide by zero possibilities

                if (Set(ref _speed, value))
                {
                    // Any real speed change ends a rebuffering block. Otherwise the queued
                    // ResumeRequest would later restore the stale _bufferingResumeSpeed.
                    CancelRebuffering();
                    this.SpeedChanged();
                }
            }
        }

        public virtual DateTime Position 
        {
            get
            {
                return _position;
            }

            set
            {
                if (Set(ref _position, value))
                {
                    PositionChanged();
                }
            }
        }

        public virtual string Key
        {
            get
            {
                if (_key.IsNullOrEmpty())
                {
                    _key = GetHashCode().ToString();
                }

                return _key;
            }
            set { Set(ref _key, value); }
        }

        public virtual bool IsInControl
        {
            get
            {
                return _isInControl;
            }

            set { Set(ref _isInControl, value); }
        }

        public bool AllowFrameStepping
        {
            get
            {
                return _allowFrameStepping;
            }

            private set { Set(ref _allowFrameStepping, value); }
        }

        public IList<ICanDoPlayback> PlaybackGroup { get; }

        public bool IsBlockedForRebuffering
        {
            // A zero Instant marks the not-buffering state, so any anchor with positive ticks
            // blocks playback. CancelRebuffering resets it to Instant(0) to clear the block.
            get { return _bufferingAnchor.ToUnixTimeTicks() > 0; }
        }

        #endregion

        #region Abstract Methods

        /// <summary>
        /// Called before a playback command is executed.
        /// </summary>
        public abstract void OnPlaybackCommandExecuting();

        #endregion

        #region Other Public Methods
        /// <summary>
        /// Gets the current members.
        /// </summary>
        /// <returns></returns>
        public IReadOnlyList<ICanDoPlayback> GetCurrentMembers()
        {
            return PlaybackGroup.ToList();
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Requests that that new limits be applied.
        /// </summary>
        /// <param name="targetPosition">The target position.</param>
        /// <returns></returns>
        protected virtual bool UpdateRange(DateTime targetPosition)
        {
            return true;
        }

        /// <summary>
        /// Helper method to initialize all timers
        /// </summary>
        public virtual void InitializeTimers()
        {
            //PullPositionTimer
            if (this._pullPositionTimer == null)
            {
                var timerLength = ONE_SECOND_IN_MILLISECONDS;
                this._pullPositionTimer = new Timer(timerLength);
                this._pullPositionTimer.Elapsed += this.PullPositionTimer_Elapsed;
                this._pullPositionTimer.Start();
            }
        }

        /// <summary>
        /// Fired when current VcrMode changed.
        /// </summary>
        protected virtual void CurrentVcrModeChanged()
        {
            var vcrModeChangedEventArgs = new VcrModeEventArgs(this.CurrentVcrMode);
            this.VcrModeChangedEvent?.Invoke(vcrModeChangedEventArgs);
        }

        /// <summary>
        /// Fired when speed changed.
        /// </summary>
        protected virtual void SpeedChanged()
        {
            // The timer polls once per second of media time. At speed 4 the interval is 250 ms and
            // at speed -0.5 it is 2000 ms. The interval is floored at 33 ms, so at speed 64 it is
            // 33 ms rather than about 15.6 ms. At speed zero (paused) it falls back to one second,
            // which avoids dividing by zero.
            double interval = Speed == 0.0 ? ONE_SECOND_IN_MILLISECONDS :
                Math.Max(Math.Abs(ONE_SECOND_IN_MILLISECONDS / Speed), 33);
            if (_pullPositionTimer != null)
            {
                _pullPositionTimer.Interval = interval;
                _pullPositionTimer.Start();
            }
            
            this.SpeedChangedEvent?.Invoke(this.Speed);
        }

        /// <summary>
        /// Fired when position changed.
        /// </summary>
        protected virtual void PositionChanged()
        {
            if (this.CurrentVcrMode != VcrMode.Live)
            {
                this.PositionChangedEvent?.Invoke(this.Position);
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Asynchronously sets the vcr mode.
        /// </summary>
        // This suffers from the same problem as the synchronous setter. The lack of a callback
        // causes the derived classes to have to fire the playback command received event synchronously.
        // Otherwise it gets sent too late.
        public Task SetCurrentVcrModeAsync(VcrMode value)
        {
            this.CurrentVcrMode = value;

            return Task.CompletedTask;
        }

        protected virtual void CurrentFeedbackChanged(PlaybackCommandFeedback playbackCommandFeedback)
        {
            // Allow derived classes to implement this if they need.
        }

        public IDisposable StartSuspendCommands()
        {
            this.SuspendCommands = true;
            return Disposable.Create(
                () =>
                {
                    this.SuspendCommands = false;
                });
        }

        /// <summary>
        /// Sets the position.
        /// </summary>
        /// <param name="position">The position.</param>
        private void SetPosition(DateTime position)
        {
            lock (this._lock)
            {
                this.Position = position;
            }
        }

        /// <summary>
        /// Sets the position and a lock duration to said position.
        /// </summary>
        /// <param name="position">The position.</param>
        private void SetPositionAndLockDuration(DateTime position)
        {
            lock (this._lock)
            {
                // Set the lock time, so we can prevent our position from being
                // updated in the PullPositionTimer in these tasks.
                var now = DateTime.UtcNow;
                // Coming out of live, the lock holds for 30 seconds, against one second otherwise.
                // Until the lock expires, PullPositionTimer_Elapsed leaves Position alone, so a
                // seek target is not overwritten by a reading taken before the adapter has moved.
                this.PullPositionTimerLock = (now.AddSeconds(this.CurrentVcrMode == VcrMode.Live ? LIVE_TO_PLAYBACK_LOCK_DURATION : PLAYBACK_LOCK_DURATION));

                this.Position = position;
            }

        }

        /// <summary>
        /// Pulls the position timer_ elapsed.
        /// </summary>
        protected virtual void PullPositionTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (this._lock)
            {
                // While the lock time from SetPositionAndLockDuration has not yet passed, the
                // polled position is ignored. The lock is never cleared; it simply expires.
                if (this.PullPositionTimerLock.HasValue)
                {
                    if (DateTime.UtcNow <= this.PullPositionTimerLock.Value)
                        return;
                }

                // A manager that is not in control never pulls a position, so another controller's
                // position is not overwritten.
                if (!this.IsInControl)
                {
                    return;
                }

                this.UpdatePosition();
            }
        }

        private void UpdatePosition()
        {
            // In live mode the wall clock is the position, and no adapter is queried.
            if (this.CurrentVcrMode == VcrMode.Live)
            {
                this.Position = DateTime.UtcNow;
                return;
            }

            // When paused at speed zero the position does not move, so the last value is kept and
            // no adapter query is made.
            if (this.Speed != 0)
            {
                this.Position = this.GetCurrentPlaybackTime();
            }
        }

        /// <summary>
        /// Runs the play, with a play request.
        /// </summary>
        /// <param name="wasLive">if set to <c>true</c> [was live].</param>
        /// <param name="position">The position.</param>
        private Task RunPlay(bool wasLive, DateTime? position = null)
        {
            var anchor = position ?? this.Position;
            var param = new PlayParameter(this.Speed, anchor, DateTime.UtcNow);

            return this.RunPlay(wasLive, param);
        }

        private Task RunPlay(bool wasLive, PlayParameter param, [CallerMemberName] string callerName = "Unknown")
        {
            CancelRebuffering();
            // The stored parameter is a copy, so a caller who later changes param does not alter
            // CurrentPlayParameter.
            CurrentPlayParameter = param.MakeCopy();
            OnPlaybackCommandExecuting();
            IPlaybackRequest request = new PlayRequest(param, wasLive, callerName, this);
            // The loading indicator wraps the play request, so it is shown for as long as the
            // request stays queued or running.
            request = new ShowLoadingIndicator(request, this);
            // Listeners are told of the jump once the request finishes, whether it faulted or was
            // cancelled.
            request.Task.ContinueWith(
                    t =>
                    {
                        this.FireJumpedToTimeEvent();
                    });

            // All requests go through one sequencer, so play, pause, step and live commands run in
            // the order they were issued.
            return this._playbackRequestSequencer.QueuePlaybackRequest(request);
        }

        /// <summary>
        /// Skips 30 seconds backwards.
        /// </summary>
        /// <param name="giveUserFeedback">if set to <c>true</c> visually give the user feedback.</param>
        public virtual async Task SkipBack(bool giveUserFeedback = false)
        {
            // Save a bool saying if we're live
            var wasLive = CurrentVcrMode == VcrMode.Live;

            // The position is first snapped to now, so the 30-second skip counts back from the
            // live edge and not from a stale polled value.
            if (wasLive)
            {
                SetPositionAndLockDuration(DateTime.UtcNow);
            }

            var newPosition = this.Position;
            // The result is tagged as UTC so that later comparisons against DateTime.UtcNow are
            // consistent.
            newPosition = DateTime.SpecifyKind(newPosition.AddSeconds(-30), DateTimeKind.Utc);

            // Request that we 'expand' the clip.
            UpdateRange(newPosition);

            // Locking it down, so we can actually set it
            SetPositionAndLockDuration(newPosition);

            // Leaving live always resumes at normal speed. A speed left over from before going
            // live is not kept.
            if (wasLive)
            {
                this.Speed = 1.0;
                this.CurrentVcrMode = VcrMode.Playback;
            }

            if (giveUserFeedback)
            {
                this.FirePlaybackCommandFeedbackChangedEvent(PlaybackCommandFeedback.SkipBack);
            }

            await this.RunPlay(wasLive);
        }

        /// <summary>
        /// Skips a number of seconds forwards (or backwards, if given a negative number).
        /// </summary>
        /// <param name="seconds">Number of seconds to skip.</param>
        /// <param name="giveUserFeedback">if set to <c>true</c> visually give the user feedback.</param>
        public virtual Task SkipSeconds(int seconds, bool giveUserFeedback = false)
        {
            var currentTime = DateTime.UtcNow;

            // In live mode the skip counts from now. Example: a skip of -10 s from live lands at
            // now minus 10 s.
            if (CurrentVcrMode == VcrMode.Live)
            {
                SetPositionAndLockDuration(currentTime);
            }

            var newPosition = Position;
            newPosition = DateTime.SpecifyKind(newPosition.AddSeconds(seconds), DateTimeKind.Utc);

            // TIME_DIFFERENCE is negative, so this fires when the target lies more than 28 minutes
            // in the future. Example: now 12:00 and a target of 12:30 gives a difference of -30
            // min, which is at most -28 min, so playback goes live instead of seeking.
            if ((currentTime.Subtract(newPosition)) <= TimeSpan.FromMinutes(TIME_DIFFERENCE))
            {
                SetPosition(currentTime);
                return GoLive(true);
            }

            // Request that we 'expand' the clip.
            UpdateRange(newPosition);

            // Locking it down, so we can actually set it
            SetPositionAndLockDuration(newPosition);

            // This second check covers smaller forward skips that still land past the current
            // time. Because there is no recording there yet, playback goes live instead.
            if (Position > currentTime)
            {
                SetPosition(currentTime);
                return GoLive(true);
            }

            if (giveUserFeedback)
            {
                this.FirePlaybackCommandFeedbackChangedEvent(PlaybackCommandFeedbackHelper.CalculateJumpCommand(seconds));
            }

            if (CurrentVcrMode == VcrMode.Pause)
            {
                return this.RunPlay(false);
            }
            else if (CurrentVcrMode == VcrMode.Live)
            {
                // A forward skip from live has nowhere to go, so it just stays live.
                if (seconds > 0)
                {
                    // User wants to jump forward while playing live video.
                    // Don't let the jump happen and just move us back to LIVE.
                    return GoLive(false);
                }
                else
                {
                    // User wants to jump backwards, just change to playing video.
                    return Play(1, false);
                }
            }
            else // in Play Mode
            {
                return Play(Speed, false);
            }
        }

        /// <summary>
        /// Skips a number of minutes forwards (or backwards, if given a negative number).
        /// </summary>
        /// <param name="minutes">Number of minutes to skip.</param>
        /// <param name="giveUserFeedback">if set to <c>true</c> visually give the user feedback.</param>
        public virtual Task SkipMinutes(int minutes, bool giveUserFeedback = false)
        {
            // Example: a value of 2 skips 120 seconds. Because minutes * 60 is int arithmetic,
            // very large values overflow.
            return this.SkipSeconds(minutes * 60, giveUserFeedback);
        }

        /// <summary>
        /// Steps back.
        /// </summary>
        /// <param name="giveUserFeedback">if set to <c>true</c> visually give the user feedback.</param>
        public virtual Task StepBack(bool giveUserFeedback = false)
        {
            if (!AllowFrameStepping)
            {
                // When no member's pipeline can step, the command is a silent no-op that completes
                // at once.
                return Task.FromResult(Unit.Default);
            }
            CancelRebuffering();
            //The step-backward implementation needs to behave like a pause when the state is live or in playback mode.
            if (this.CurrentVcrMode == VcrMode.Live)
            {
                // For StepBackRequest we need to speficially verify that position is before DateTime.UtcNow - MIN_ANCHOR_DISTANCE_FROM_NOW
                // when in Live mode so that we can later calculate the difference between the current position
                // and the requested position in StepBackRequest.ExecuteAsync to determine if the position we
                // actually got was when stepping backwards
                SetPositionAndLockDuration(DateTime.UtcNow.Subtract(MIN_ANCHOR_DISTANCE_FROM_NOW));
            }

            IPlaybackRequest request = new StepBackRequest(this);
            request = new ShowLoadingIndicator(request, this);

            if (giveUserFeedback)
            {
                request = new ShowUIFeedback(request, PlaybackCommandFeedback.StepBack, this);
            }

            request.Task.ContinueWith(
                    t =>
                    {
                        this.FireJumpedToTimeEvent();
                    });

            return this._playbackRequestSequencer.QueuePlaybackRequest(request);
        }

        // new Task play method
        public virtual Task Play(PlayParameter param, bool giveUserFeedback = false)
        {
            return PlayInternal(param, giveUserFeedback);
        }

        /// <summary>
        /// Plays the specified speed.
        /// </summary>
        /// <param name="speed">The speed.</param>
        /// <param name="giveUserFeedback">if set to <c>true</c> visually give the user feedback.</param>
        public virtual Task Play(double speed, bool giveUserFeedback = false)
        {
            var param = new PlayParameter(speed, Position, DateTime.UtcNow);
            return PlayInternal(param, giveUserFeedback);
        }

        /// <summary>
        /// Plays the reverse.
        /// </summary>
        /// <param name="giveUserFeedback">if set to <c>true</c> visually give the user feedback.</param>
        public virtual Task PlayReverse(bool giveUserFeedback = false)
        {
            return this.Play(-1, giveUserFeedback);
        }

        protected async Task PlayInternal(PlayParameter param, bool giveUserFeedback = false)
        {
            var speed = param.Speed;

            // Save a bool saying if we're live
            var wasLive = this.CurrentVcrMode == VcrMode.Live;

            if (speed == 1)
            {
                this.CurrentVcrMode = VcrMode.Playback;
            }
            else if (speed == 0 && this.Speed != 0 && this.CurrentVcrMode != VcrMode.Live)
            {
                // if passing in a speed of 0 and we we're already playing (or in reverse) then we want to
                // just pause, not enter "pause mode", meaning the pause adapter
                await this.Pause(giveUserFeedback);
                return;
            }
            else if (speed == 0 && this.CurrentVcrMode == VcrMode.Live)
            {
                speed = 1.0;
                this.CurrentVcrMode = VcrMode.Playback;
            }
            else if (speed < 0)
            {
                this.CurrentVcrMode = VcrMode.Reverse;
            }
            else if (speed > 0)
            {
                this.CurrentVcrMode = VcrMode.FastForward;
            }
            // else already in pause mode, just keep going so position will be updated

            this.Speed = speed;

            if (giveUserFeedback)
            {
                this.FirePlaybackCommandFeedbackChangedEvent(PlaybackCommandFeedbackHelper.CalculatePlayCommand(speed));
            }

            try
            {
                await this.RunPlay(wasLive, param);
            }
            catch (TaskCanceledException)
            {
                // We don't need to issue an error to the user. It was cancelled on purpose.
            }

        }

        /// <summary>
        /// Plays the specified give user feedback.
        /// </summary>
        /// <param name="giveUserFeedback">if set to <c>true</c> visually give the user feedback.</param>
        public virtual Task Play(bool giveUserFeedback = false)
        {
            return this.Play(1, giveUserFeedback);
        }

        /// <summary>
        /// Pauses.
        /// </summary>
        /// <param name="giveUserFeedback">if set to <c>true</c> visually give the user feedback.</param>
        public virtual async Task Pause(bool giveUserFeedback = false)
        {
            CancelRebuffering();
            if (this.CurrentVcrMode == VcrMode.Live)
            {
                // In live mode the pause anchor is set 5 seconds behind now, keeping at least
                // MIN_ANCHOR_DISTANCE_FROM_NOW between the pause point and live.
                SetPositionAndLockDuration(DateTime.UtcNow.Subtract(MIN_ANCHOR_DISTANCE_FROM_NOW));
            }

            // We do it here due to event handlers receiving old VcrMode and sending
            // commands wrongly, and because PlaybackGroupControl.JumpToTime uses CurrentVcrMode
            CurrentVcrMode = VcrMode.Pause;

            if (giveUserFeedback)
            {
                this.FirePlaybackCommandFeedbackChangedEvent(PlaybackCommandFeedbackHelper.CalculatePlayCommand(0));
            }

            // Unlike play and step, pause has no loading indicator wrapper.
            IPlaybackRequest request = new PauseRequest(this, true);

            request.Task.ContinueWith(
                    t =>
                    {
                        this.FireJumpedToTimeEvent();
                    }).Forget();

            await this._playbackRequestSequencer.QueuePlaybackRequest(request);
        }

        /// <summary>
        /// Increments the speed.
        /// </summary>
        /// <param name="includeFractionalSpeeds">if set to <c>true</c> [include fractional speeds].</param>
        /// <param name="giveUserFeedback">if set to <c>true</c> visually give the user feedback.</param>
        /// <param name="cycleAllPlaybackSpeeds">if set to <c>true</c> [cycle all playback speeds].</param>
        public virtual async Task IncrementSpeed(bool includeFractionalSpeeds = false, bool giveUserFeedback = false, bool cycleAllPlaybackSpeeds = false)
        {
            // 128 is treated as the top speed, so no further increment is attempted.
            if (Speed == 128)
            {
                return;
            }

            var newSpeed = await this.GetNextForwardSpeed(includeFractionalSpeeds, cycleAllPlaybackSpeeds);

            if (newSpeed != this.Speed)
            {
                this.Speed = newSpeed;
            }

            this.UpdatePosition();

            await this.Play(this.Speed, giveUserFeedback);
        }

        /// <summary>
        /// Is the speed index one that is allowed per our settings?
        /// </summary>
        /// <param name="speedIndex">The speed index.</param>
        /// <param name="includeFractionalSpeeds">if set to <c>true</c> [include fractional speeds].</param>
        /// <param name="includeStop">if set to <c>true</c> [include stop].</param>
        /// <returns>Ture or false.</returns>
        private bool IsAllowedSpeedIndex(int speedIndex, bool includeFractionalSpeeds, bool includeStop)
        {
            return ((includeFractionalSpeeds == true || !PlaybackSpeeds.IsFractionalSpeedIndex(speedIndex)) &&
                    (includeStop == true || !PlaybackSpeeds.IsStoppedSpeedIndex(speedIndex)));
        }

        /// <summary>
        /// Gets the next speed in the forward direction.
        /// </summary>
        /// <param name="includeFractionalSpeeds">if set to <c>true</c> [include fractional speeds].</param>
        /// <param name="cycleAllPlaybackSpeeds">if set to <c>true</c> [cycle all playback speeds].</param>
        /// <param name="includeStop">if set to <c>true</c> [include stop].</param>
        /// <returns>The next speed.</returns>
        protected virtual Task<double> GetNextForwardSpeed(bool includeFractionalSpeeds = false, bool cycleAllPlaybackSpeeds = false, bool includeStop = false)
        {
            var speed = this.Speed;
            // When not cycling, a reverse speed jumps to the neighbour of zero, so pressing
            // forward from any reverse speed goes straight to forward playback. The same mirror
            // rule applies in GetNextReverseSpeed.
            if (cycleAllPlaybackSpeeds == false && this.Speed < 0)
            {
                speed = 0;
            }

            // If the speed is not in the table, IndexOf returns -1 and the current speed is
            // returned unchanged. The same happens at the last entry.
            var speedIndex = PlaybackSpeeds.Speeds.IndexOf(speed);
            if (speedIndex >= 0 && speedIndex < PlaybackSpeeds.Speeds.Count - 1)
            {
                var index = speedIndex + 1;
                // Disallowed entries, such as fractional or stop speeds, are skipped. If none
                // remains above, the speed stays the same.
                while (index < PlaybackSpeeds.Speeds.Count && !this.IsAllowedSpeedIndex(index, includeFractionalSpeeds, includeStop))
                {
                    index++;
                }

                if (index <= PlaybackSpeeds.Speeds.Count - 1)
                {
                    speed = PlaybackSpeeds.Speeds[index];
                }
            }

            return Task.FromResult(speed);
        }

        /// <summary>
        /// Decrements the speed.
        /// </summary>
        /// <param name="includeFractionalSpeeds">if set to <c>true</c> [include fractional speeds].</param>
        /// <param name="giveUserFeedback">if set to <c>true</c> visually give the user feedback.</param>
        /// <param name="cycleAllPlaybackSpeeds">if set to <c>true</c> [cycle all playback speeds].</param>
        public virtual async Task DecrementSpeed(bool includeFractionalSpeeds = false, bool giveUserFeedback = false, bool cycleAllPlaybackSpeeds = false)
        {
            // Verify speed is not at max negative speed, nothing to do. 'Do not increment speed'
            if (Speed == -128)
            {
                return;
            }

            var newSpeed = await this.GetNextReverseSpeed(includeFractionalSpeeds, cycleAllPlaybackSpeeds);

            if (newSpeed != this.Speed)
            {
                this.Speed = newSpeed;
            }

            // Getting position one last time so when play is called, new speed is set accordingly.
            if (Math.Abs((DateTime.UtcNow - Position).TotalMilliseconds) < MIN_ANCHOR_DISTANCE_FROM_NOW.TotalMilliseconds)
            {
                var invalidPosition = Position;

                // For DecrementSpeedRequest we need to speficially verify that position is before DateTime.UtcNow - MIN_ANCHOR_DISTANCE_FROM_NOW
                // when in Live mode so that we can later calculate the difference between the current position
                // and the requested position in DecrementSpeedRequest.ExecuteAsync to determine if the position we
                // actually got is invalid (too close to live).
                SetPositionAndLockDuration(DateTime.UtcNow.Subtract(MIN_ANCHOR_DISTANCE_FROM_NOW));

                Log.Warn($"Corrected too close to live position from {invalidPosition:o} to {Position:o}.");
            }


            this.UpdatePosition();

            await this.Play(Speed, giveUserFeedback);
        }

        /// <summary>
        /// Gets the next speed in the reverse direction.
        /// </summary>
        /// <param name="includeFractionalSpeeds">if set to <c>true</c> [include fractional speeds].</param>
        /// <param name="cycleAllPlaybackSpeeds">if set to <c>true</c> [cycle all playback speeds].</param>
        /// <param name="includeStop">if set to <c>true</c> [include stop].</param>
        /// <returns></returns>
        protected virtual Task<double> GetNextReverseSpeed(bool includeFractionalSpeeds = false, bool cycleAllPlaybackSpeeds = false, bool includeStop = false)
        {
            var speed = this.Speed;
            if (cycleAllPlaybackSpeeds == false && this.Speed > 0)
            {
                speed = 0;
            }

            var speedIndex = PlaybackSpeeds.Speeds.IndexOf(speed);
            // Index 0 is the lowest speed, so there is nothing below it to step down to.
            if (speedIndex > 0)
            {
                var index = speedIndex - 1;
                while (index >= 0 && !this.IsAllowedSpeedIndex(index, includeFractionalSpeeds, includeStop))
                {
                    index--;
                }

                if (index >= 0)
                {
                    speed = PlaybackSpeeds.Speeds[index];
                }
            }

            return Task.FromResult(speed);
        }

        /// <summary>
        /// Steps forward one increment.
        /// </summary>
        /// <param name="giveUserFeedback">if set to <c>true</c> visually give the user feedback.</param>
        public Task StepForward(bool giveUserFeedback = false)
        {
            if (!AllowFrameStepping)
            {
                return Task.FromResult(Unit.Default);
            }

            CancelRebuffering();

            IPlaybackRequest request = new StepForwardRequest(this);
            request = new ShowLoadingIndicator(request, this);

            if (giveUserFeedback)
            {
                request = new ShowUIFeedback(request, PlaybackCommandFeedback.StepForward, this);
            }

            request.Task.ContinueWith(
                    t =>
                    {
                        this.FireJumpedToTimeEvent();
                    });

            return this._playbackRequestSequencer.QueuePlaybackRequest(request);
        }

        /// <summary>
        /// Goes live.
        /// </summary>
        /// <param name="giveUserFeedback">if set to <c>true</c> visually give the user feedback.</param>
        public virtual Task GoLive(bool giveUserFeedback = false)
        {
            CancelRebuffering();

            IPlaybackRequest request = new GoLiveRequest(this);

            if (giveUserFeedback)
            {
                request = new ShowUIFeedback(request, PlaybackCommandFeedback.GoLive, this);
            }

            request.Task.ContinueWith(
                    t =>
                    {
                        this.FireJumpedToTimeEvent();
                    });

            return this._playbackRequestSequencer.QueuePlaybackRequest(request);
        }

        protected bool IsWithinLiveThreshold(DateTime positionUtc)
        {
            // Seek targets no more than 2 seconds old, and also any future target, count as live.
            TimeSpan maxErrorSpan = new TimeSpan(0, 0, 2 /*seconds*/);

            // If the difference in time is less than the threshold then it will 
            // be treated as a request for `LIVE`.  This make its hard to do a 
            // request for "2 sec" in the past, but that can be worked-around
            // by walking back another second or making the request in a tight loop.

            // For example, after requesting LIVE mode the player could still display
            // a few seconds in the past.  If the limit is set to 2 seconds, everytime
            // the user switched back to playback it only be 2 seconds in the past and
            // not actually playback.
            return DateTime.UtcNow - positionUtc <= maxErrorSpan;
        }

        /// <summary>
        /// Seeks the specified position.
        /// </summary>
        /// <param name="positionUtc">The position.</param>
        /// <param name="autoGoLive">If the positionUtc is `now`, e.g. within a threshold, convert to live</param>
        public async Task Seek(DateTime positionUtc, bool autoGoLive = true)
        {
            if (autoGoLive && IsWithinLiveThreshold(positionUtc))
            {
                await GoLive(true);
                return;
            }

            // Only a seek from live resets the mode and speed. Seeks from pause or reverse keep
            // them.
            bool needToPlay = CurrentVcrMode == VcrMode.Live;

            SetPositionAndLockDuration(positionUtc);

            if (needToPlay)
            {
                this.CurrentVcrMode = VcrMode.Playback;
                this.Speed = 1.0;
            }

            await this.RunPlay(needToPlay, positionUtc);
        }

        /// <summary>
        /// Jumps to time.
        /// </summary>
        /// <param name="positionUtc">The position.</param>
        public virtual async Task JumpToTime(DateTime positionUtc)
        {
            // Save a bool saying if we're live
            var wasLive = this.CurrentVcrMode == VcrMode.Live;

            // Locking it down, so we can actually set it
            SetPositionAndLockDuration(positionUtc);

            this.CurrentVcrMode = VcrMode.Playback;
            this.Speed = 1.0;

            await this.RunPlay(wasLive, positionUtc);
        }

        /// <summary>
        /// Fires the jumped to time event.
        /// </summary>
        protected void FireJumpedToTimeEvent()
        {
            DateTime? positionSent = this.Position;
            double speed = this.Speed;

            // Tell the listening views of the jump (if the adapter was successful)
            foreach (ICanDoPlayback item in this.PlaybackGroup)
            {
                var dataSourceId = item.DataSourceID;
                uint? itemIndex = (item as CellViewModelBase)?.CellDefinition?.Index;
                // Members that are not cells with an index, or that have no data source, are not
                // notified.
                if (itemIndex != null && !dataSourceId.IsNullOrEmpty())
                {
                    var jumpIndex = (int)itemIndex.Value;

                    // For live, listeners receive speed 1 and a null position meaning the live
                    // edge. Once set, this applies to every remaining member.
                    if (CurrentVcrMode == VcrMode.Live)
                    {
                        speed = 1;
                        positionSent = null;
                    }
                    JumpedToTimeEvent?.Invoke(jumpIndex, dataSourceId, positionSent, speed);
                }
            }
        }

        public void FirePlaybackCommandFeedbackChangedEvent(PlaybackCommandFeedback playbackCommandFeedback)
        {
            PlaybackCommandFeedbackChanged?.Invoke(playbackCommandFeedback);
            CurrentFeedbackChanged(playbackCommandFeedback);
        }

        #endregion

        /// <summary>
        /// Disable rebuffering - set BlockedForRebuffering to false and notify all members of the playback group.
        /// </summary>
        private void CancelRebuffering()
        {

            if (IsBlockedForRebuffering)
            {
                _bufferingAnchor = Instant.FromUnixTimeTicks(0);
                this.RaisePropertyChanged(() => IsBlockedForRebuffering);
                foreach (ICanDoPlayback item in this.PlaybackGroup)
                {
                    item.OnBlockedForRebufferingChanged();
                }
            }
        }


        public void StartBuffering(Instant blockedAtTimestamp)
        {
            // Rebuffering is ignored while live or when already blocked, so only the first stall
            // sets the anchor and the speed to resume with.
            if (CurrentVcrMode != VcrMode.Live && IsBlockedForRebuffering == false)
            {
                _bufferingAnchor = blockedAtTimestamp;
                // The resume speed is taken from the last play parameter, not from Speed, because
                // CancelRebuffering is triggered by a Speed change.
                _bufferingResumeSpeed = this.CurrentPlayParameter.Speed;

                this.RaisePropertyChanged(() => IsBlockedForRebuffering);
                foreach (ICanDoPlayback item in this.PlaybackGroup)
                {
                    item.OnBlockedForRebufferingChanged();
                }

                IPlaybackRequest request = new QueueRequest(_bufferingAnchor, _bufferingResumeSpeed, this);
                this._playbackRequestSequencer.QueuePlaybackRequest(request);
            }
        }

        public void BufferingUpdate(ICanDoPlayback videoCellViewModel, int percentBuffered)
        {
            // Resuming waits until every member reports 100 percent. The percent argument itself
            // is not read here.
            if (IsBlockedForRebuffering && PlaybackGroup.Any(iCanDoPlayback => iCanDoPlayback.BufferingPercent < 100) == false)
            {
                IPlaybackRequest request = new ResumeRequest(_bufferingAnchor, _bufferingResumeSpeed, this);
                this._playbackRequestSequencer.QueuePlaybackRequest(request);
                // This is cancelled after queueing resume, so members see the unblock only once
                // the resume request is already in line.
                CancelRebuffering();
            }
        }

        protected virtual DateTime GetCurrentPlaybackTime()
        {
            var masterTime = DateTime.SpecifyKind(DateTime.UtcNow, DateTimeKind.Utc);

            // The first member holding playback permission supplies the time. Without one, or
            // without its playback controller, the wall clock is used.
            ICanDoPlayback playbackMaster = PlaybackGroup.FirstOrDefault(t => t.PlaybackPermission);
            if (playbackMaster != null && playbackMaster.TucsonController?.PlaybackController != null)
            {
                masterTime = playbackMaster.TucsonController.PlaybackController.GetCurrentPlaybackTime().ToDateTimeUtc();
            }

            return masterTime;
        }
        public ICanDoPlayback GetMasterItem()
        {
            ICanDoPlayback masterItem = this.PlaybackGroup.FirstOrDefault(c => c.IsMaster);

            //  Check to see if 'masterItem' is in a state that will cause issues
            //  while doing a sync playback or jumping times. If a 'master item' is
            //  found and we're not in 'investigation' sync mode (and have more than one
            //  camera in the playback group), we're also ignoring the master given its
            //  overall sync/controlled states are not set appropriately (i.e. the sync
            //  manager is in pause mode but the master item in question is streaming).
            if (this is ISyncPlaybackManager && !(this is InvestigationSyncPlaybackManager)
                && this.PlaybackGroup.Count > 1 && CurrentVcrMode == VcrMode.Pause && masterItem is VideoCellViewModelBase masterCell)
            {
                if (masterCell.CurrentVcrMode != VcrMode.Pause)
                {
                    // Set master item to null as this 'master item' is not in the same mode
                    // as its event source (i.e. the 'master item' is currently streaming).
                    Log.Debug($"Ignoring master item {masterItem} due to mismatched mode (SyncManager={CurrentVcrMode}, item={masterCell.CurrentVcrMode})");
                    masterItem = null;
                }
            }

            return masterItem;
        }

        protected virtual void PlaybackGroupCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            UpdateAllowFrameStepping();
        }

        public void UpdateAllowFrameStepping()
        {
            // One stepping-capable member in the group is enough to enable stepping. An empty
            // group disables it.
            AllowFrameStepping = PlaybackGroup.Any(iCanDoPlayback => PIPELINES_THAT_CAN_STEP.Contains(iCanDoPlayback.StreamType));
        }

        /// <summary>
        /// Finishes tearing down and permanently deconstructs the PlaybackManagerCore.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls are no-ops. After disposal the sequencer is null, so queueing
            // commands would fail.
            if (!IsDisposed)
            {
                if (disposing)
                {
                    // Get rid of timers
                    this._pullPositionTimer?.Dispose();
                    this._pullPositionTimer = null;

                    // Get rid of playback queue sequencer
                    this._playbackRequestSequencer.Dispose();
                    this._playbackRequestSequencer = null;
                }

                IsDisposed = true;
            }
        }

        #region IDisposable Implementation

        /// <summary>
        /// Finished tearing down and permanently deconstructs the PlaybackManagerCore.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
