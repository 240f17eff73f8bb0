/*
 * Lets a cell say whether it wants joystick or keyboard input routed to it.
 */
namespace Dranetia.Phoenix.UI.Cell.Helpers
{
    public interface ICellJoystickKeyboardHelper
    {
        void SetWantsJoystickOrKeyboardInput(bool wantsJoystickOrKeyboardInput);
    }
}
