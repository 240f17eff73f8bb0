#region

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Playback.Managers;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Playback.Managers.MonitorCellStates;
using Dranetia.Serenity.Interfaces.Custom;
using NodaTime;

#endregion

namespace Dranetia.Phoenix.UI.Playback.Managers
{
    /// <summary>
    ///     This class is very similar to VideoCellPlaybackManager.
    /// </summary>
    internal class MonitorCellPlaybackManager : SeObservableObject, IPlaybackManager, IDisposable
    {
        /// <summary>
        /// Watches the cell model so that a change of data source or time can pick a new state.
        /// </summary>
        private readonly PropertyObserver<MonitorCellModel> _cellPropertyObserver;
        
        /// <summary>
        /// Delays each state re-evaluation by 500 ms, so a burst of DataSourceId and Time changes
        /// leads to one SetAppropriateState call rather than one per change.
        /// </summary>
        private readonly IActionDelayer _cellPropertyActionDelayer;

        /// <summary>
        /// When this local state is valid it always wins in SetAppropriateState, and the cell model
        /// observers are never registered.
        /// </summary>
        private readonly MonitorCellLocalState _localState;

        private MonitorCellBaseState _monitorCellState;

        /// <summary>
        /// Allows a count of one, so at most one playback command reaches the current state at a
        /// time.
        /// </summary>
        private readonly SemaphoreSlim _sem;

        /// <summary>
        ///     Used as the fallback key when no key has been set.
        /// </summary>
        private Guid _guid;

        /// <summary>
        ///     Key used by bookmark
        /// </summary>
        private string _key;

        #region IplaybackManager specific  

        /// <summary>
        ///     This event does absolutely nothing here.
        ///     Because of the fact that, in this case,
        ///     There is no Live Source, and the datetimerange
        ///     cannot change, it makes no sense to raise the event.
        ///     Our cells, through the monitorwall View Model, constructor
        ///     already know everything they need to about the timerange
        /// </summary>
        public event DateTimeRangeChangedHandler DateTimeRangeChangedEvent
        {
            add
            {
            }
            remove
            {
            }
        }

        /// <summary>
        ///     This event doesn't actually do anything here,
        ///     But maintains the interface function with cell server cells.
        /// </summary>
        public event PositionChangedHandler PositionChangedEvent
        {
            add { }
            remove { }
        }

        /// <summary>
        ///     This event doesn't actually do anything here,
        ///     But maintains the interface function with cell server cells.
        /// </summary>
        public event VcrModeChangedHandler VcrModeChangedEvent
        {
            add { }
            remove { }
        }

        /// <summary>
        ///     This event doesn't actually do anything here,
        ///     because the cells already know what it means to be live.
        /// </summary>
        public event DateTimeRangeRestrictedHandler DateTimeRangeRestrictedEvent
        {
            add { }
            remove { }
        }

        /// <summary>
        ///     This event doesn't actually do anything here,
        ///     But maintains the interface function with cell server cells.
        /// </summary>
        public event JumpedToTimeHandler JumpedToTimeEvent
        {
            add { }
            remove { }
        }

        public event PlaybackCommandFeedbackChangedHandler PlaybackCommandFeedbackChanged
        {
            add { }
            remove { }
        }

        public bool AllowFrameStepping => MonitorCellState.AllowFrameStepping;

        public bool IsCurrentTimeIndicatorActive => false;

        public bool IsBlockedForRebuffering => false;

        public bool SuspendCommands => false;

        public bool HasPlaybackPermission => true;
        #endregion

        public IPlaybackCommands UICommands { get; }
        
        /// <summary>
        /// This property allows the monitor cell to collaborate with
        /// the monitor wall to implement some UI wrap around behavior/
        /// The monitor cell will just push it around
        /// </summary>
        public IList<ICanDoPlayback> PlaybackGroup { get; }

        #region Set and forget properties - model

        /// <summary>
        ///     This property doesn't change, because monitor wall monitor cells
        ///     are referencing already r/t timestamps.
        /// </summary>
        public DateTimeRange Range { get; set; }

        /// <summary>
        /// This property is unimplemented because the monitor cell does not have a position.
        /// </summary>
        public DateTime Position { get; set; }

        /// <summary>
        /// This property is unimplemented because the monitor cell does not have a position.
        /// </summary>
        public double PlaybackScopeInMinutes { get; set; }

        /// <summary>
        /// This property is unimplemented because the monitor cell does not have a position.
        /// </summary>
        public bool CanChangeRange { get; set; }

        /// <summary>
        /// This property will always be false for the monitor cell.
        /// </summary>
        public bool IsInControl { get; set; }

        /// <summary>
        ///     This property is unimplemented, because the monitor cell
        ///     does not use a scrubber.
        /// </summary>
        public IPlaybackScrubberViewModel ScrubberViewModel { get; set; }

        /// <summary>
        ///     If the current state is live, we are always in live mode
        /// </summary>
        public bool IsInLiveMode => MonitorCellState.CurrentVcrMode == VcrMode.Live;

        #endregion

        #region Set and forget properties - other

        /// <summary>
        ///     This property allows all the states to see the security manager.
        ///     It publicly exposes the private property of the view model
        ///     from which this class is instantiated.
        /// </summary>
        public ISecurityManager SecurityManager { get; }

        /// <summary>
        ///     This property allows all the playback states to see the monitor cell model
        ///     It publicly exposes the private property of the view model from which this
        ///     class is instantiated.
        /// </summary>
        public MonitorCellModel Cell { get; }

        /// <summary>
        ///     When the playback states last saved this cell's time and speed; they estimate
        ///     the cell's media time from this moment.
        /// </summary>
        public DateTime LastTimeAnchor { get; set; }
        #endregion

        #region State transition properties

        /// <summary>
        ///     This property allows the immediate setting of the main state,
        ///     and forces the appropriate operations.
        /// </summary>
        public MonitorCellBaseState MonitorCellState
        {
            // Every playback call reads this at the moment it runs, so a command always goes to
            // whatever state is current then.
            get => _monitorCellState;
            set
            {
                // IsInLiveMode is derived from the state, so bindings on it must be told as well
                // whenever the state changes.
                Set(ref _monitorCellState, value);
                RaisePropertyChanged(nameof(IsInLiveMode));
            }
        }

        /// <summary>
        ///     Each state in the state variable are state child objects, specific
        ///     to this class, which allows this class to always call the correct
        ///     method, specifically dependent on the current mode.
        ///     There are five state child classes, Live, Recorded, Paused, Frame
        ///     Forward and frame reverse. They all inherit from the abstract class
        ///     state base, which allows this class to call the methods for each
        ///     state without ever knowing what the underlying mode actually is.
        /// </summary>
        public MonitorCellLiveState LiveState { get; }

        /// <summary>
        ///     This property references the specific Recorded state which MonitorCellPlaybackManager
        ///     manages, and which exposes the corresponding methods for this specific mode.
        /// </summary>
        public MonitorCellRecordedState RecordedState { get; }

        /// <summary>
        ///     This property references the specific Paused state which MonitorCellPlaybackManager
        ///     manages, and which exposes the corresponding methods for this specific mode.
        /// </summary>
        public MonitorCellPausedState PausedState { get; }

        /// <summary>
        ///     This property references the specific MonitorCellFrameFwd State which MonitorCellPlaybackManager
        ///     manages, and which exposes the corresponding methods for this specific mode.
        /// </summary>
        public MonitorCellFrameFwdState FrameFwdState { get; }

        /// <summary>
        ///     This property references the specific FrameRev state which MonitorCellPlaybackManager
        ///     manages, and which exposes the corresponding methods for this specific mode.
        /// </summary>
        public MonitorCellFrameRevState FrameRevState { get; }

        #endregion

        /// <summary>
        ///     Monitor wall monitor cell playback manager constructor
        /// </summary>
        /// <param name="securityManager"></param>
        /// <param name="cell"></param>
        /// <param name="videoPlaybackManager"></param>
        public MonitorCellPlaybackManager(ISecurityManager securityManager,
            MonitorCellModel cell,
            IPlaybackManager videoPlaybackManager = null)
        {
            SecurityManager = securityManager;
            Cell = cell;
            PlaybackGroup = new List<ICanDoPlayback>();

            LiveState = new MonitorCellLiveState(this);
            RecordedState = new MonitorCellRecordedState(this);
            PausedState = new MonitorCellPausedState(this);
            FrameFwdState = new MonitorCellFrameFwdState(this);
            FrameRevState = new MonitorCellFrameRevState(this);

            // Gives each manager its own Key when no bookmark key has been set.
            _guid = Guid.NewGuid();
            _sem = new SemaphoreSlim(1, 1);

            _cellPropertyObserver = new PropertyObserver<MonitorCellModel>(Cell);
            // Each Execute reschedules the action for 500 ms later, so only the last change in a
            // quick run of changes is acted on.
            _cellPropertyActionDelayer = new ActionDelayer(TimeSpan.FromMilliseconds(500), true, true);

            // Built before the validity check below, since IsValid decides whether the cell model
            // is observed at all.
            _localState = new MonitorCellLocalState(this, videoPlaybackManager);
            // A local state reports live mode changes by itself, and these must reach IsInLiveMode
            // bindings.
            _localState.VcrModeChangedEvent += LocalState_VcrModeChangedEvent;

            // Listen for changes to cell
            if (!_localState.IsValid)
            {
                // Registered only when there is no valid local state, because otherwise
                // SetAppropriateState always picks the local state and model changes could not
                // alter that.
                _cellPropertyObserver
                    .RegisterHandler(mcm => mcm.DataSourceId, mcm => _cellPropertyActionDelayer.Execute(SetAppropriateState))
                    .RegisterHandler(mcm => mcm.Time, mcm => _cellPropertyActionDelayer.Execute(SetAppropriateState));
            }

            // Runs once at once, without the delay, so MonitorCellState is set before anything
            // reads it.
            SetAppropriateState();
            UICommands = new MWUICommands(this);

        }

        /// <summary>
        ///     This method is used for transitioning from one state to another,
        ///     Based off the current state of the underlying monitor cell model (Cell).
        /// </summary>
        private void SetAppropriateState()
        {
            // A valid local state takes precedence over whatever time and speed the cell model
            // holds.
            if (_localState.IsValid)
            {
                MonitorCellState = _localState;
            }
            else if (Cell.Time != null)
            {
                // If Time is set but Speed is null, the state is left as it was. When there is no
                // state yet, as on the first call from the constructor, the paused state is used.
                if (Cell.Speed != null)
                {
                    // A zero speed at a recorded time means paused. Any other value, negative ones
                    // included, means recorded playback.
                    if (Cell.Speed == 0)
                    {
                        MonitorCellState = PausedState;
                    }
                    else
                    {
                        MonitorCellState = RecordedState;
                    }
                }
                else if (MonitorCellState == null)
                {
                    MonitorCellState = PausedState;
                }
            }
            else
            {
                // A null Time means the cell is showing live video.
                MonitorCellState = LiveState;
            }
        }

        /// <summary>
        /// Forwards the local state's mode change to bindings on IsInLiveMode.
        /// </summary>
        private void LocalState_VcrModeChangedEvent(object sender, EventArgs args)
        {
            RaisePropertyChanged(nameof(IsInLiveMode));
        }

        /// <summary>
        ///     The speed of the current state. Setting it has no effect.
        /// </summary>
        public double Speed
        {
            get => MonitorCellState.Speed;
            // The speed comes only from the state, so an assigned value is thrown away.
            set { }
        }

        /// <summary>
        ///     The vcr mode of the current state. Setting it has no effect.
        /// </summary>
        public VcrMode CurrentVcrMode
        {
            get => MonitorCellState.CurrentVcrMode;
            set { }
        }

        /// <summary>
        ///     Key used by bookmark, falling back to a generated id when none is set.
        /// </summary>
        public string Key
        {
            get
            {
                // Both a null key and an empty key fall back to the generated guid, so Key is
                // never empty.
                if (!_key.IsNullOrEmpty())
                {
                    return _key;
                }
                return _guid.ToString();
            }
            set => _key = value;
        }

        #region implementation for IEncoderHardwarePlaybackManager

        /// <summary>
        ///     It makes absolutely no difference what type of Task you have, its only important
        ///     that you lock a resource so only one can get through at a time.
        /// </summary>
        private async Task Run(Func<Task> func)
        {
            // Runs the call on the thread pool behind the semaphore, so commands from many callers
            // are done one after another. Exceptions are logged, not passed to the caller.
            try
            {
                await Task.Run(async () =>
                {
                    await _sem.WaitAsync();
                    await func();
                });
            }
            catch (Exception ex)
            {
                Log.WarnException(ex, $"Threw while trying to Run a playback request");
            }
            // Release runs both on success and on failure, so a command that throws does not hold
            // the lock. It sits outside the try and so runs after the catch as well.
            _sem.Release();
        }

        /// <summary>
        /// Same as Run, but returns the result. If the call throws, default(T) is returned, which
        /// is null for GetPlaybackState.
        /// </summary>
        private async Task<T> Run<T>(Func<Task<T>> func)
        {
            T value = default(T);
            try
            {
                await Task.Run(async () =>
                {
                    await _sem.WaitAsync();
                    value = await func();
                }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log.WarnException(ex, $"Threw while trying to Run a playback request");
            }
            _sem.Release();
            return value;
        }

        /// <inheritdoc />
        public async Task DecrementSpeed(bool includeFractionalSpeeds = false, bool giveUserFeedback = false, bool cycleAllPlaybackSpeeds = false)
        {
            await Run(async () =>
            {
                await MonitorCellState.DecrementSpeed(includeFractionalSpeeds, giveUserFeedback, cycleAllPlaybackSpeeds);
            });
        }

        /// <inheritdoc />
        public ISerPlaybackState GetPlaybackState()
        {
            // Blocks the calling thread until the state is read. If that thread is the UI thread,
            // it waits behind any command still holding the semaphore.
            return Run(() => Task.Run(() => MonitorCellState.GetPlaybackState())).Result;
        }

        /// <inheritdoc />
        public async Task GoLive(bool giveUserFeedback = false)
        {
            await Run(async () => { await MonitorCellState.GoLive(giveUserFeedback); });
        }

        /// <inheritdoc />
        public async Task IncrementSpeed(bool includeFractionalSpeeds = false, bool giveUserFeedback = false, bool cycleAllPlaybackSpeeds = false)
        {
            await Run(async () =>
            {
                await MonitorCellState.IncrementSpeed(includeFractionalSpeeds, giveUserFeedback, cycleAllPlaybackSpeeds);
            });
        }

        /// <inheritdoc />
        public async Task JumpToNextClipAsync(bool giveUserFeedback = false)
        {
            await Run(async () => { await MonitorCellState.JumpToNextClipAsync(giveUserFeedback); });
        }

        /// <inheritdoc />
        public async Task JumpToPreviousClipAsync(bool giveUserFeedback = false)
        {
            await Run(async () => { await MonitorCellState.JumpToPreviousClipAsync(giveUserFeedback); });
        }

        /// <inheritdoc />
        public async Task JumpToTime(DateTime positionUtc)
        {
            await Run(async () =>
            {
                await MonitorCellState.JumpToTime(positionUtc);
            });
        }

        /// <inheritdoc />
        public async Task Pause(bool giveUserFeedback = false)
        {
            await Run(async () => { await MonitorCellState.Pause(giveUserFeedback); });
        }

        /// <inheritdoc />
        public async Task Play(double speed, bool giveUserFeedback = false)
        {
            await Run(async () => { await MonitorCellState.Play(speed, giveUserFeedback); });
        }

        /// <inheritdoc />
        public async Task Play(bool giveUserFeedback = false)
        {
            await Run(async () => { await MonitorCellState.Play(giveUserFeedback); });
        }

        public async Task Play(PlayParameter param, bool giveUserFeedback = false)
        {
            await Run(async () => { await MonitorCellState.Play(param, giveUserFeedback); });
        }

        /// <inheritdoc />
        public async Task PlayReverse(bool giveUserFeedback = false)
        {
            await Run(async () => { await MonitorCellState.PlayReverse(giveUserFeedback); });
        }

        /// <inheritdoc />
        public async Task Seek(DateTime positionUtc, bool autoGoLive = true)
        {
            await Run(async () =>
            {
                await MonitorCellState.Seek(positionUtc, autoGoLive);
            });
        }

        /// <inheritdoc />
        public async Task SkipBack(bool giveUserFeedback = false)
        {
            await Run(async () => { await MonitorCellState.SkipBack(giveUserFeedback); });
        }

        /// <inheritdoc />
        public async Task SkipMinutes(int minutes, bool giveUserFeedback = false)
        {
            await Run(async () => { await MonitorCellState.SkipMinutes(minutes, giveUserFeedback); });
        }

        /// <inheritdoc />
        public async Task SkipSeconds(int seconds, bool giveUserFeedback = false)
        {
            await Run(async () => { await MonitorCellState.SkipSeconds(seconds, giveUserFeedback); });
        }

        /// <inheritdoc />
        public async Task StepBack(bool giveUserFeedback = false)
        {
            await Run(async () => { await MonitorCellState.StepBack(giveUserFeedback); });
        }

        /// <inheritdoc />
        public async Task StepForward(bool giveUserFeedback = false)
        {
            await Run(async () => { await MonitorCellState.StepForward(giveUserFeedback); });
        }
        #endregion

        /// <summary>
        /// This function cancels the property observers of the monitor cell model,
        /// And it also calls the dispose method on all the state classes.
        /// </summary>
        public void Dispose()
        {
            // Stops the delayer first, so a pending SetAppropriateState cannot run while the
            // observers and states are torn down.
            _cellPropertyActionDelayer.Stop();
            _cellPropertyActionDelayer.Dispose();
            _cellPropertyObserver
                .UnregisterHandler(mcm => mcm.DataSourceId)
                .UnregisterHandler(mcm => mcm.Time);
            LiveState.Dispose();
            RecordedState.Dispose();
            PausedState.Dispose();
            FrameFwdState.Dispose();
            FrameRevState.Dispose();
            //  Need to unwire up from the event, because disposable doesn't call remove.
            _localState.VcrModeChangedEvent -= LocalState_VcrModeChangedEvent;
            _localState.Dispose();
        }

        /// <summary>
        /// This is not used by this playback manager (only VideoCellPlaybackManager)
        /// </summary>
        /// <param name="videoCellViewModel"></param>
        /// <param name="percentBuffered"></param>
        public void BufferingUpdate(ICanDoPlayback videoCellViewModel, int percentBuffered) { }

        /// <inheritdoc />
        public bool GetClipExistsAtPosition(DateTime position, string dataSourceId = null) => false;

        public void InitializeTimers() 
        {
        }

        public Task<bool> RestorePlaybackState(ISerPlaybackState playbackState, bool force, bool usePlaybackLockDuration = false)
        {
            return Task.FromResult(false);
        }

        /// <inheritdoc />
        public Task SetCurrentVcrModeAsync(VcrMode value) => Task.CompletedTask;

        /// <inheritdoc />
        public void StartBuffering(Instant blockAtTimestamp) { }

        /// <inheritdoc />
        public IDisposable StartSuspendCommands()
        {
            // A null return means callers get nothing to dispose. No suspension takes place here.
            return null;
        }

        /// <inheritdoc />
        public void UpdateAllowFrameStepping()
        {
        }

        /// <summary>
        /// Same as a Pause command without user feedback, and it goes through the same
        /// one-at-a-time lock.
        /// </summary>
        public async Task EnterPausedMode()
        {
            await Run(async () => { await MonitorCellState.Pause(false); });
        }

        /// <summary>
        /// Same as a GoLive command without user feedback, and it goes through the same lock.
        /// </summary>
        public async Task EnterLiveMode()
        {
            await Run(async () => { await MonitorCellState.GoLive(false); });
        }
        
        /// <summary>
        /// Only the step commands are set up. All the other command properties stay null.
        /// </summary>
        private class MWUICommands : IPlaybackCommands
        {
            private readonly MonitorCellPlaybackManager _outer;

            public MWUICommands(MonitorCellPlaybackManager outer)
            {
                _outer = outer;
                // AsyncOneAtATimeCommand keeps a repeated step click from starting while the last
                // one is still running.
                StepBackCommand = new AsyncOneAtATimeCommand(ExecuteStepBackCommand);
                StepForwardCommand = new AsyncOneAtATimeCommand(ExecuteStepForwardCommand);
            }

            protected Task ExecuteStepBackCommand() => _outer.StepBack();
            protected Task ExecuteStepForwardCommand() => _outer.StepForward();
            public IAsyncCommand<bool> PlayPauseCommand { get; }
            public IAsyncCommand GoLiveCommand { get; }
            public IAsyncCommand<bool> FastForwardCommand { get; }
            public IAsyncCommand<bool> FastReverseCommand { get; }
            public IAsyncCommand StepForwardCommand { get; }
            public IAsyncCommand StepBackCommand { get; }
            public IAsyncCommand SkipBackCommand { get; }
            public IAsyncCommand<DateTimeEventArgs> JumpToTimeCommand { get; }

            public System.Windows.Input.ICommand PreviousClipCommand { get; }

            public System.Windows.Input.ICommand NextClipCommand { get; }

            /// <summary>
            /// Returning false for every action means no user playback action is handled here.
            /// </summary>
            public bool OnPerformingUserPlaybackAction(UserPlaybackAction action) => false;
        }  
    }
}
