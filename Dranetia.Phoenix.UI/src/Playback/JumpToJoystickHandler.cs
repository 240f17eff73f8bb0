/*
 * Turns joystick actions into synthesized keystrokes and popup commands for a video cell's
 * jump-to-time popup. When sync playback has been triggered for the cell, the popup state lives on
 * the investigation or sync playback bar found in the parent window's visual tree. Otherwise it
 * lives on the cell's own VCR controls view model. ToggleJumpToTimePopup opens or closes the
 * popup, and Enter either sets the popup to now or jumps and closes it. Each Move and Field method
 * releases every held key before pressing its own, so at most one of the six combinations is held
 * at a time.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Playback;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.PluginHost;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Tab.Investigation;
using Dranetia.Phoenix.UI.Tab.SyncPlayback;
using WindowsInput;
using WindowsInput.Native;

namespace Dranetia.Phoenix.UI.Playback
{
    /// <summary>
    /// Controls the behavior when using a joystick while playback controls and
    /// the jump to time popup are on-screen.
    /// This encapsulates most of the fragile bits involving key presses and focus.
    /// </summary>
    public class JumpToJoystickHandler
    {
        /// <summary>
        /// A key may be pressed without a modifierKeyCode.  In this
        /// case, call KeyDown() once and KeyUp() once when the user releases the
        /// key.
        /// </summary>
        private readonly KeyManager _upArrow = new KeyManager(VirtualKeyCode.UP);

        /// <summary>
        /// Each KeyManager keeps its own down state and repeat timer. Control+Left, Control+Right
        /// and Shift+Tab are sent as modifier key strokes.
        /// </summary>
        private readonly KeyManager _downArrow = new KeyManager(VirtualKeyCode.DOWN);
        private readonly KeyManager _controlLeftArrow = new KeyManager(VirtualKeyCode.CONTROL, VirtualKeyCode.LEFT);
        private readonly KeyManager _controlRightArrow = new KeyManager(VirtualKeyCode.CONTROL, VirtualKeyCode.RIGHT);
        private readonly KeyManager _tabKey = new KeyManager(VirtualKeyCode.TAB);
        private readonly KeyManager _shiftTabKey = new KeyManager(VirtualKeyCode.SHIFT, VirtualKeyCode.TAB);

        /// <summary>
        /// Supplies the parent window and the sync-playback state. The bars are searched again on
        /// every call, not cached.
        /// </summary>
        private readonly VideoCellViewModelBase _cellViewModel;
        /// <summary>
        /// Owns the popup when sync playback has not been triggered.
        /// </summary>
        private readonly CellVcrControlsViewModel _cellVcrControlsViewModel;

        public JumpToJoystickHandler(VideoCellViewModelBase cellViewModel, CellVcrControlsViewModel cellVcrControlsViewModel)
        {
            _cellViewModel = cellViewModel;
            _cellVcrControlsViewModel = cellVcrControlsViewModel;
        }

        private SyncPlaybackBarViewModel GetSyncPlaybackBarViewModel()
        {
            if (_cellViewModel.ParentDetail != null && _cellViewModel.ParentDetail.ParentWindow != null)
            {
                // Takes the first SyncPlaybackBarView in the window's visual tree. The result is
                // null when there is no such view or its DataContext is another type.
                SyncPlaybackBarView syncPlaybackBarView = _cellViewModel.ParentDetail.ParentWindow.FindVisualChildren<SyncPlaybackBarView>().FirstOrDefault();
                if (syncPlaybackBarView != null)
                {
                    return syncPlaybackBarView.DataContext as SyncPlaybackBarViewModel;
                }
            }

            return null;
        }

        private InvestigationPlaybackBarViewModel GetInvestigationPlaybackBarViewModel()
        {
            if (_cellViewModel.ParentDetail != null && _cellViewModel.ParentDetail.ParentWindow != null)
            {
                InvestigationPlaybackBarView investigationPlaybackBarView = _cellViewModel.ParentDetail.ParentWindow.FindVisualChildren<InvestigationPlaybackBarView>().FirstOrDefault();
                if (investigationPlaybackBarView != null)
                {
                    return investigationPlaybackBarView.DataContext as InvestigationPlaybackBarViewModel;
                }
            }

            return null;
        }

        /// <summary>
        /// The investigation bar is checked first, so when a window holds both kinds of bar, the
        /// investigation bar's VCR controls are used.
        /// </summary>
        private SyncPlaybackBarViewModelBase GetInvestigationOrSyncPlaybackViewModel()
        {
            SyncPlaybackBarViewModelBase viewModel;

            viewModel = GetInvestigationPlaybackBarViewModel();
            if (viewModel != null)
                return viewModel;

            viewModel = GetSyncPlaybackBarViewModel();
            if (viewModel != null)
                return viewModel;

            return null;
        }

        public bool IsJumpToTimePopupOpen()
        {
            var viewModel = GetInvestigationOrSyncPlaybackViewModel();
            // Returns false when neither bar is found. The cell's own VCR controls are never
            // consulted here.
            return viewModel != null && viewModel.VcrControlsViewModel.JumpToTimePopupIsOpen;
        }

        /// <summary>
        /// KeyUp on a key that is not down is ignored, so releasing all six is harmless whichever
        /// key, if any, is held.
        /// </summary>
        public void StopMovement()
        {
            _downArrow.KeyUp();
            _upArrow.KeyUp();
            _controlLeftArrow.KeyUp();
            _controlRightArrow.KeyUp();
            _tabKey.KeyUp();
            _shiftTabKey.KeyUp();
        }

        public void ToggleJumpToTimePopup()
        {
            // Focus is restored only when the popup ends up open, never after closing it.
            bool needToggleFocus = false;

            if (_cellViewModel.CellPlaybackHelper.HasSyncPlaybackTriggered())
            {
                try
                {
                    var viewModel = GetInvestigationOrSyncPlaybackViewModel();
                    if (viewModel != null)
                    {
                        // Flipping the flag opens or closes the bar's popup, and the new value
                        // decides the focus step. Example: closed becomes open, so needToggleFocus
                        // becomes true.
                        viewModel.VcrControlsViewModel.JumpToTimePopupIsOpen = !viewModel.VcrControlsViewModel.JumpToTimePopupIsOpen;
                        needToggleFocus = viewModel.VcrControlsViewModel.JumpToTimePopupIsOpen;
                    }
                }
                catch (Exception ex)
                {
                    // Failures while finding the bar or toggling are logged and swallowed, and
                    // focus is left alone.
                    Log.DebugException(ex);
                }
            }
            else
            {
                if (_cellVcrControlsViewModel.JumpToTimePopupIsOpen)
                {
                    // Closing goes through the command, and needToggleFocus stays false.
                    _cellVcrControlsViewModel.CloseJumpToTimeCommand.Execute(null);
                }
                else
                {
                    // it's about to show, so make sure the whole bar is showing
                    _cellViewModel.IsCellHoverControlsVisible = true;
                    _cellVcrControlsViewModel.ShowJumpToTimePopup();
                    needToggleFocus = true;
                }
            }

            if (needToggleFocus)
            {
                // Windows has a habit of losing focus on us, so set it back to the parent when
                // it opens.  Otherwise, the user would have to hit TAB to put the keyboard focus
                // on the popup before they could use the joystick to interact with it.
                if (_cellViewModel.ParentDetail?.ParentWindow != null)
                {
                    // Activation is queued on the cell's dispatcher rather than run inline. The
                    // lambda reads ParentDetail.ParentWindow again when it runs.
                    _cellViewModel.Dispatcher.InvokeAsync(() => _cellViewModel.ParentDetail.ParentWindow.Activate());
                }
            }
        }

        /// <summary>
        /// With the popup open and its current-time button focused, Enter only sets the timestamp
        /// to now and leaves the popup open. Otherwise it jumps to the popup's timestamp and closes
        /// the popup. With the popup closed it does nothing.
        /// </summary>
        public void Enter()
        {
            if (_cellViewModel.CellPlaybackHelper.HasSyncPlaybackTriggered())
            {
                 var viewModel = GetInvestigationOrSyncPlaybackViewModel();
                if (viewModel != null && viewModel.VcrControlsViewModel.JumpToTimePopupIsOpen)
                {
                    // The popup's view model comes from the locator, not from the bar that hosts
                    // the popup.
                    JumpToPopupViewModel jumpToPopupViewModel = CommonViewModelLocator.Resolve<JumpToPopupViewModel>();

                    if (jumpToPopupViewModel.IsCurrentTimeButtonKeyboardFocused)
                    {
                        jumpToPopupViewModel.Timestamp = DateTime.Now;
                    }
                    else
                    {
                        // ToUniversalTime treats Local and Unspecified kinds as local time, so a
                        // timestamp set from DateTime.Now reaches the jump command as UTC.
                        var args = new DateTimeEventArgs(jumpToPopupViewModel.Timestamp.ToUniversalTime());
                        viewModel.VcrControlsViewModel.JumpToTimeCommand.Execute(args);
                        viewModel.VcrControlsViewModel.CloseJumpToTimeCommand.Execute(null);
                        // Besides the close command, the flag is cleared directly on the bar's VCR
                        // controls.
                        viewModel.VcrControlsViewModel.JumpToTimePopupIsOpen = false;
                    }
                }
            }
            else if (_cellVcrControlsViewModel.JumpToTimePopupIsOpen)
            {
                JumpToPopupViewModel jumpToPopupViewModel = CommonViewModelLocator.Resolve<JumpToPopupViewModel>();

                if (jumpToPopupViewModel.IsCurrentTimeButtonKeyboardFocused)
                {
                    jumpToPopupViewModel.Timestamp = DateTime.Now;
                }
                else
                {
                    // Same jump-then-close order as the sync branch, but run on the cell's own
                    // commands without clearing the flag directly.
                    var args = new DateTimeEventArgs(jumpToPopupViewModel.Timestamp.ToUniversalTime());
                    _cellVcrControlsViewModel.JumpToTimeCommand.Execute(args);
                    _cellVcrControlsViewModel.CloseJumpToTimeCommand.Execute(null);
                }
            }
        }

        /// <summary>
        /// when call this method, need to confirm in sync playback mode, user has trigger sync playback dialog
        /// </summary>
        public bool ShouldJumpToTimePopupGetInput()
        {
            //if there are multi jump to time components in the control container at the same time, just one can get input at the same time
            if (_cellViewModel.CellPlaybackHelper.HasSyncPlaybackTriggered())
            {
                // Starts false, so a missing bar or a failure while reading it reports that the
                // popup gets no input.
                bool jumpToTimePopupIsOpen = false;
                // Without a parent window the bar search cannot run, so the answer is false.
                if (_cellViewModel == null || _cellViewModel.ParentDetail == null || _cellViewModel.ParentDetail.ParentWindow == null)
                {
                    return false;
                }

                try
                {
                    var viewModel = GetInvestigationOrSyncPlaybackViewModel();
                    if (viewModel != null)
                    {
                        jumpToTimePopupIsOpen = viewModel.VcrControlsViewModel.JumpToTimePopupIsOpen;
                    }
                }
                catch (Exception ex)
                {
                    Log.DebugException(ex);
                }

                // True only while the found bar's popup is open.
                return jumpToTimePopupIsOpen;
            }
            else
            {
                // Outside sync playback this returns true only while the cell's popup is open.
                return _cellVcrControlsViewModel.JumpToTimePopupIsOpen;
            }
        }

        /// <summary>
        /// Releases whatever is held, then presses the new combination. KeyManager sends one press
        /// at once, then repeats after 400 ms and every 100 ms until StopMovement or Cancel
        /// releases it.
        /// </summary>
        public void MoveRight()
        {
            StopMovement();
            _controlRightArrow.KeyDown();
        }

        public void MoveLeft()
        {
            StopMovement();
            _controlLeftArrow.KeyDown();
        }

        public void MoveUp()
        {
            StopMovement();
            _upArrow.KeyDown();
        }

        public void MoveDown()
        {
            StopMovement();
            _downArrow.KeyDown();
        }

        /// <summary>
        /// Tab and Shift+Tab are held and repeated the same way as the arrow moves until released.
        /// </summary>
        public void NextField()
        {
            StopMovement();
            _tabKey.KeyDown();
        }

        public void PreviousField()
        {
            StopMovement();
            _shiftTabKey.KeyDown();
        }

        /// <summary>
        /// Releases the same six keys as StopMovement, in a different order.
        /// </summary>
        public void Cancel()
        {
            _upArrow.KeyUp();
            _downArrow.KeyUp();
            _controlLeftArrow.KeyUp();
            _controlRightArrow.KeyUp();
            _tabKey.KeyUp();
            _shiftTabKey.KeyUp();
        }
    }
}
