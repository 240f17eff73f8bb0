// Stand-in for WindowsInput (InputSimulator): presses keys as if typed on the keyboard.
using WindowsInput.Native;

namespace WindowsInput
{
    public interface IKeyboardSimulator
    {
        IKeyboardSimulator KeyPress(VirtualKeyCode keyCode);

        IKeyboardSimulator ModifiedKeyStroke(VirtualKeyCode modifierKeyCode, VirtualKeyCode keyCode);
    }
}
