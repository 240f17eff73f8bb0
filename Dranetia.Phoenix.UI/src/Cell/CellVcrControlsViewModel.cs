/*
 * Cell-level playback control view model that replaces the base jump-to-time and play/pause
 * commands with versions wrapped in WantsInputCommandDecorator together with the cell joystick
 * keyboard helper. It stores the given playback manager and collaboration watcher on the base,
 * exposes a bindable flag for wrapping the bottom controls, and disposes the playback manager
 * during cleanup.
 */
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Playback;
using System.Windows.Automation;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Cell.Helpers;
using Dranetia.Phoenix.UI.Tab.CollabTab;
using Dranetia.Phoenix.Common.Playback;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Commands;

namespace Dranetia.Phoenix.UI.Cell
{
    public class CellVcrControlsViewModel : VcrControlsViewModelBase
    {
        private readonly IAsyncCommand<DateTimeEventArgs> _jumpToTimeCommand;

        private readonly IAsyncCommand<bool> _playPauseCommand;
        private bool _bottomControlsWrapped;

        public CellVcrControlsViewModel(IPlaybackManager playbackManager, ICellJoystickKeyboardHelper cellJoystickKeyboardHelper,
            BindingCollaborationWatcher collaborationWatcher, JumpToPopupViewModel jumpToPopupModel) : base(jumpToPopupModel)
        {
            PlaybackManager = playbackManager;

            CollaborationWatcher = collaborationWatcher;

            // base. is required to reach the base implementations; the overrides below return
            // these fields, which are still null at this point.
            _jumpToTimeCommand = new WantsInputCommandDecorator<DateTimeEventArgs>(base.JumpToTimeCommand, cellJoystickKeyboardHelper);
            _playPauseCommand = new WantsInputCommandDecorator<bool>(base.PlayPauseCommand, cellJoystickKeyboardHelper);
        }

        public bool BottomControlsWrapped
        {
            get { return _bottomControlsWrapped; }
            set
            {
                Set(ref _bottomControlsWrapped, value);
            }
        }

        /// <summary>
        /// Overridden so that callers and bindings receive the decorated command instead of the
        /// base one.
        /// </summary>
        public override IAsyncCommand<DateTimeEventArgs> JumpToTimeCommand
        {
            get
            {
                return _jumpToTimeCommand;
            }
        }

        public override IAsyncCommand<bool> PlayPauseCommand
        {
            get
            {
                return _playPauseCommand;
            }
        }

        /// <summary>
        /// The playback manager is disposed before base cleanup runs; if none was supplied, the
        /// call is skipped.
        /// </summary>
        public override void Cleanup()
        {
            PlaybackManager?.Dispose();

            base.Cleanup();
        }

        private void AdjustBottomControlsLocation(double parentCellViewWidth)
        {
            // When the cells are too small the bottom controls are wrapped.
            if (parentCellViewWidth <= 460)
            {
                BottomControlsWrapped = true;
            }
            else
            {
                BottomControlsWrapped = false;
            }
        }
    }
}
