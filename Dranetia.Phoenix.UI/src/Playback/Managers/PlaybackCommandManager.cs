/*
 * Turns playback buttons and keys into calls on the shared IPlaybackManager. Every handler goes
 * through RunCommand, which first asks each cell in the manager's PlaybackGroup whether the user
 * action may go ahead and stops if any cell refuses. Once the cells approve, it awaits the manager
 * call and then reports a collaboration action to CollaborationWatcher. The eight VCR commands are
 * enabled only while the manager reports playback permission, and the two clip commands are always
 * enabled. A cancelled manager call is logged and swallowed, while other exceptions reach the
 * returned task.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Playback.Managers.PlaybackRequests;
using Dranetia.Phoenix.UI.Tab.CollabTab;
using Dranetia.Phoenix.UI.Util.Keyboard;
using GalaSoft.MvvmLight.Command;

namespace Dranetia.Phoenix.UI.Playback.Managers
{
    [UnitySingleton]
    public class PlaybackCommandManager : Common.NotifyPropertyChangedBase, IPlaybackCommands
    {
        /// <summary>
        /// Target of every command, and also the source of the permission flag and of the cells
        /// consulted before each action.
        /// </summary>
        private readonly IPlaybackManager _playbackManager;
        public BindingCollaborationWatcher CollaborationWatcher { get; }

        /// <summary>
        /// Initializes a new instance of the see <see cref="PlaybackCommandManager"/> class.
        /// </summary>
        public PlaybackCommandManager(IPlaybackManager playbackManager, BindingCollaborationWatcher collaborationWatcher)
        {
            _playbackManager = playbackManager;
            CollaborationWatcher = collaborationWatcher;

            // All eight async commands share the same permission predicate, so
            // HasPlaybackPermission alone decides whether they are enabled; the two clip commands
            // below use a synchronous RelayCommand instead.
            FastReverseCommand = new AsyncDelegateCommand<bool>(ExecuteFastReverseCommand, CanExecuteVcrCommand);
            FastForwardCommand = new AsyncDelegateCommand<bool>(ExecuteFastForwardCommand, CanExecuteVcrCommand);
            StepBackCommand = new AsyncDelegateCommand(ExecuteStepBackCommand, CanExecuteVcrCommand);
            StepForwardCommand = new AsyncDelegateCommand(ExecuteStepForwardCommand, CanExecuteVcrCommand);
            PlayPauseCommand = new AsyncDelegateCommand<bool>(ExecutePlayPauseCommand, CanExecuteVcrCommand);
            GoLiveCommand = new AsyncDelegateCommand(ExecuteGoLiveCommand, CanExecuteVcrCommand);
            SkipBackCommand = new AsyncDelegateCommand(ExecuteSkipBackCommand, CanExecuteVcrCommand);
            JumpToTimeCommand = new AsyncDelegateCommand<DateTimeEventArgs>(ExecuteJumpToTimeCommand, CanExecuteVcrCommand);
            PreviousClipCommand = new RelayCommand(ExecutePreviousClipCommand, CanExecutePreviousClipCommand);
            NextClipCommand = new RelayCommand(ExecuteNextClipCommand, CanExecuteNextClipCommand);
        }

        #region Commands

        public IAsyncCommand<bool> FastForwardCommand { get; }
        public IAsyncCommand<bool> FastReverseCommand { get; }
        public IAsyncCommand GoLiveCommand { get; }
        public IAsyncCommand<DateTimeEventArgs> JumpToTimeCommand { get; }
        public ICommand NextClipCommand { get; }
        public IAsyncCommand<bool> PlayPauseCommand { get; }
        public ICommand PreviousClipCommand { get; }
        public IAsyncCommand SkipBackCommand { get; }
        public IAsyncCommand StepBackCommand { get; }
        public IAsyncCommand StepForwardCommand { get; }

        private bool CanExecuteVcrCommand() => _playbackManager.HasPlaybackPermission;
        /// <summary>
        /// These overloads ignore their argument and exist only to match the can-execute signature
        /// of the generic commands.
        /// </summary>
        private bool CanExecuteVcrCommand(bool a) => CanExecuteVcrCommand();
        private bool CanExecuteVcrCommand(DateTimeEventArgs a) => CanExecuteVcrCommand();
        private bool CanExecutePreviousClipCommand() => true;
        private bool CanExecuteNextClipCommand() => true;

        #endregion

        /// <summary>
        /// Works as a veto check: it returns false as soon as one cell rejects the action, so later
        /// cells are not asked, and an empty group approves every action.
        /// </summary>
        public bool OnPerformingUserPlaybackAction(UserPlaybackAction action)
        {
            // ToList iterates over a snapshot, so a cell that changes PlaybackGroup during its
            // callback cannot break the enumeration.
            foreach (ICanDoPlayback cell in _playbackManager.PlaybackGroup.ToList())
            {
                if (!cell.OnPerformingUserPlaybackAction(action))
                {
                    return false;
                }
            }

            return true;
        }


        #region Async Command Handling

        /// <summary>
        /// Handles a Jump To Time playback command.
        /// </summary>
        protected virtual Task ExecuteJumpToTimeCommand(DateTimeEventArgs args)
        {
            return RunCommand(p => p.JumpToTime(args.DateTime), UserPlaybackAction.Seek);
        }

        /// <summary>
        /// Handles a Play Pause playback command.
        /// </summary>
        protected virtual Task ExecutePlayPauseCommand(bool isChecked)
        {
            // One toggle serves both states: checked means play and unchecked means pause.
            if (isChecked)
            {
                return RunCommand(p => p.Play(true), UserPlaybackAction.Play);
            }

            return RunCommand(p => p.Pause(true), UserPlaybackAction.Pause);
        }

        /// <summary>
        /// Handles a Fast Reverse playback command.
        /// </summary>
        protected virtual Task ExecuteFastReverseCommand(bool isChecked)
        {
            // The Shift key state is read when RunCommand invokes this lambda, after the cells
            // have approved, not when the command was created.
            return RunCommand(p => p.DecrementSpeed(
                    KeysDown.IsShiftKeyHeldDown(), true, false),
                UserPlaybackAction.FastReverse);
        }

        /// <summary>
        /// Handles a Fast Forward playback command.
        /// </summary>
        protected virtual Task ExecuteFastForwardCommand(bool isChecked)
        {
            return RunCommand(p => p.IncrementSpeed(KeysDown.IsShiftKeyHeldDown(), true, false),
                UserPlaybackAction.FastForward);
        }

        /// <summary>
        /// Handles a Step Back playback command.
        /// </summary>
        protected virtual Task ExecuteStepBackCommand()
        {
            return RunCommand(p => p.StepBack(true), UserPlaybackAction.FrameReverse);
        }

        /// <summary>
        /// Handles a Step Forward playback command.
        /// </summary>
        protected virtual Task ExecuteStepForwardCommand()
        {
            return RunCommand(p => p.StepForward(true), UserPlaybackAction.FrameForward);
        }

        /// <summary>
        /// Handles a Go Live playback command.
        /// </summary>
        protected virtual Task ExecuteGoLiveCommand()
        {
            return RunCommand(p => p.GoLive(true), UserPlaybackAction.GoLive);
        }

        /// <summary>
        /// Handles a Skip Back playback command.
        /// </summary>
        protected virtual Task ExecuteSkipBackCommand()
        {
            return RunCommand(p => p.SkipBack(true), UserPlaybackAction.SkipBack);
        }

        private void ExecutePreviousClipCommand()
        {
            // RelayCommand takes a void action, so the RunCommand task is handed to RunAsync
            // rather than awaited, and this method can return before the jump finishes.
            RunCommand(p => p.JumpToPreviousClipAsync(true), UserPlaybackAction.Seek).RunAsync();
        }

        private void ExecuteNextClipCommand()
        {
            RunCommand(p => p.JumpToNextClipAsync(true), UserPlaybackAction.Seek).RunAsync();
        }

        /// <summary>
        /// The order is cell approval, then the manager call, then the collaboration notice. A
        /// refused action does nothing and completes normally. The notice is skipped when the call
        /// is cancelled or throws, and exceptions other than cancellation propagate to the awaiting
        /// command.
        /// </summary>
        private async Task RunCommand(Func<IPlaybackManager, Task> command, UserPlaybackAction action)
        {
            if (OnPerformingUserPlaybackAction(action))
            {
                try
                {
                    await command(_playbackManager);
                    CollaborationWatcher.OnCollaborationAction();
                }
                catch (TaskCanceledException)
                {
                    // Cancellation is treated as a normal outcome: it is logged at debug level and
                    // not rethrown.
                    Log.Debug($"Playback command {action} was cancelled.");
                }
            }
        }

        #endregion
    }
}
