/*
 * Forwards whether a cell wants joystick or keyboard input by writing the flag straight onto the
 * wrapped cell view model, keeping no state of its own.
 */
using Dranetia.Phoenix.UI.ViewModel;

namespace Dranetia.Phoenix.UI.Cell.Helpers
{
    public class CellJoystickKeyboardHelper : ICellJoystickKeyboardHelper
    {
        public CellJoystickKeyboardHelper(VideoCellViewModelBase videoCellViewModel)
        {
            VideoCellViewModel = videoCellViewModel;
        }

        public void SetWantsJoystickOrKeyboardInput(bool wantsJoystickOrKeyboardInput)
            => VideoCellViewModel.WantsJoystickOrKeyboardInput = wantsJoystickOrKeyboardInput;

        public VideoCellViewModelBase VideoCellViewModel { get; private set; }
    }
}
