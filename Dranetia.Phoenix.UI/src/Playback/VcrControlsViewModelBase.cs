using System;
using System.Windows;
using System.Windows.Input;

using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Playback;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Tab.CollabTab;
using Dranetia.Phoenix.UI.ViewModel;

using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Playback
{
    /// <summary>
    /// Every playback command is taken from the current PlaybackManager, so each one is null until
    /// Initialize is called, and again after Cleanup.
    /// </summary>
    public abstract class VcrControlsViewModelBase : SeViewModelBase, ITimeJumpBarViewModel
    {
        private bool _jumpToTimePopupIsOpen;
        private readonly JumpToPopupViewModel _jumpToPopupModel;
        private IPlaybackManager _playbackManager;
        private bool _showNextPrevClipButtons;
        private BindingCollaborationWatcher _collaborationWatcher;

        /// <summary>
        /// Registers with the default Messenger here; Cleanup must unregister so the Messenger no
        /// longer calls into this instance.
        /// </summary>
        protected VcrControlsViewModelBase(JumpToPopupViewModel jumpToPopupModel)
        {
            CloseJumpToTimeCommand = new RelayCommand(ExecuteCloseJumpToTimeCommand);
            // Any change to JumpToTimePopupIsOpen is broadcast through the handler wired here.
            PropertyChanged += VcrControlsViewModelBase_PropertyChanged;

            Messenger.Default.Register<CloseJumpToTimePopupMessage>(this, CloseJumpToTimePopupMessageReceived);
            Messenger.Default.Register<GlobalKeybindingCommandMessage>(this, ReceiveGlobalKeybindingCommandMessage);

            _jumpToPopupModel = jumpToPopupModel;
        }

        #region Public Bindings

        /// <summary>
        /// Fast Reverse Playback
        /// </summary>
        public IAsyncCommand<bool> FastReverseCommand
        {
            get { return PlaybackManager?.UICommands.FastReverseCommand; }
        }

        /// <summary>
        /// Step Playback backwards a single frame
        /// </summary>
        public IAsyncCommand StepBackCommand
        {
            get { return PlaybackManager?.UICommands.StepBackCommand; }
        }

        /// <summary>
        /// Play/Pause Playback
        /// </summary>
        public virtual IAsyncCommand<bool> PlayPauseCommand
        {
            get { return PlaybackManager?.UICommands.PlayPauseCommand; }
        }

        /// <summary>
        /// Step Playback forwards a single frame
        /// </summary>
        public IAsyncCommand StepForwardCommand
        {
            get { return PlaybackManager?.UICommands.StepForwardCommand; }
        }

        /// <summary>
        /// Fast Forward Playback
        /// </summary>
        public IAsyncCommand<bool> FastForwardCommand
        {
            get { return PlaybackManager?.UICommands.FastForwardCommand; }
        }

        /// <summary>
        /// Jump playback time to live.
        /// </summary>
        public IAsyncCommand GoLiveCommand
        {
            get { return PlaybackManager?.UICommands.GoLiveCommand; }
        }

        /// <summary>
        /// Skips playback time back
        /// </summary>
        public IAsyncCommand SkipBackCommand
        {
            get { return PlaybackManager?.UICommands.SkipBackCommand; }
        }

        /// <summary>
        /// Jumps playback to a given time
        /// </summary>
        public virtual IAsyncCommand<DateTimeEventArgs> JumpToTimeCommand
        {
            get { return PlaybackManager?.UICommands.JumpToTimeCommand; }
        }

        /// <summary>
        /// Closes the jump to time popup
        /// </summary>
        public ICommand CloseJumpToTimeCommand { get; }

        /// <summary>
        /// Moves to the previous clip to playback
        /// </summary>
        public ICommand PreviousClipCommand
        {
            get { return PlaybackManager?.UICommands.PreviousClipCommand; }
        }

        /// <summary>
        /// Moves to the next clip to playback
        /// </summary>
        public ICommand NextClipCommand
        {
            get { return PlaybackManager?.UICommands.NextClipCommand; }
        }

        /// <summary>
        /// Determines whether the jump to time popup is open or not
        /// </summary>
        public bool JumpToTimePopupIsOpen
        {
            get { return _jumpToTimePopupIsOpen; }
            set
            {
                _jumpToTimePopupIsOpen = value;
                NotifyPropertyChanged(nameof(JumpToTimePopupIsOpen));
            }
        }

        /// <summary>
        /// Playback manager related to this VCR bar
        /// </summary>
        public IPlaybackManager PlaybackManager
        {
            get { return _playbackManager; }
            set
            {
                // A null property name tells bindings to re-read every property, so all the
                // command getters pick up the new manager's commands.
                if (Set(ref _playbackManager, value))
                {
                    //Makes sure all the bindings are evaluated if the PlaybackManger has been changed.
                    NotifyPropertyChanged(null);
                }
            }
        }

        public bool ShowNextPrevClipButtons
        {
            get { return _showNextPrevClipButtons; }

            set
            {
                Set(ref _showNextPrevClipButtons, value);
            }
        }

        /// <summary>
        /// CollaborationWatcher to be used for collaboration releated items in the VCR bar
        /// </summary>
        public BindingCollaborationWatcher CollaborationWatcher
        {
            get { return _collaborationWatcher; }

            set
            {
                Set(ref _collaborationWatcher, value);
            }
        }

        /// <summary>
        /// This ViewModel is controlling the dateTime picker popup to jump to time in the scrubber control.
        /// </summary>
        public JumpToPopupViewModel JumpToPopupModel => _jumpToPopupModel;

        #endregion

        /// <summary>
        /// Initializes the view model's with the PlaybackManger whose commands will be bound to.
        /// </summary>        
        public void Initialize(IPlaybackManager playbackManager)
        {
            PlaybackManager = playbackManager;
        }

        public override void Cleanup()
        {
            // Setting the manager to null first raises a refresh that unbinds every command before
            // the messages are unregistered.
            PlaybackManager = null;
            Messenger.Default.Unregister(this);
            base.Cleanup();
        }

        private void VcrControlsViewModelBase_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (string.Equals(e.PropertyName, nameof(JumpToTimePopupIsOpen)))
            {
                Messenger.Default.Send(new JumpToTimePopupChangeMessage(JumpToTimePopupIsOpen));
            }
        }

        public void ShowJumpToTimePopup()
        {
            // The popup opens only when a manager exists and grants playback permission. With no
            // manager, nothing happens.
            if (!(PlaybackManager?.HasPlaybackPermission ?? false))
            {
                return;
            }
            JumpToTimePopupIsOpen = true;
        }

        private void ExecuteCloseJumpToTimeCommand()
        {
            JumpToTimePopupIsOpen = false;
        }

        private void CloseJumpToTimePopupMessageReceived(CloseJumpToTimePopupMessage obj)
        {
            // Skips closing when the popup is already closed, so the change message is not
            // broadcast for nothing.
            if (JumpToTimePopupIsOpen)
            {
                ExecuteCloseJumpToTimeCommand();
            }
        }

        private void ReceiveGlobalKeybindingCommandMessage(GlobalKeybindingCommandMessage message)
        {
            if (message?.Gesture == null)
            {
                return;
            }

            var gesture = message.Gesture;

            // Either Alt key shows the next and previous clip buttons while it is held down and
            // hides them on release. Other press types leave them as they are.
            if (gesture.Key == Key.LeftAlt || gesture.Key == Key.RightAlt)
            {
                if (message.PressType == Dranetia.Phoenix.Services.Keyboard.KeyMessageBase.KeyPressType.Down)
                {
                    ShowNextPrevClipButtons = true;
                }
                else if (message.PressType == Dranetia.Phoenix.Services.Keyboard.KeyMessageBase.KeyPressType.Up)
                {
                    ShowNextPrevClipButtons = false;
                }
            }
        }

        internal void CloseJumpToPopup()
        {
            JumpToTimePopupIsOpen = false;
        }
    }
}
