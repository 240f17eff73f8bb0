// Stand-in for WindowsInput (InputSimulator): key strokes sent to Windows with user32's keybd_event.
using System;
using System.Runtime.InteropServices;
using WindowsInput.Native;

namespace WindowsInput
{
    public class KeyboardSimulator : IKeyboardSimulator
    {
        private const uint KEYEVENTF_KEYUP = 0x0002;

        public KeyboardSimulator(IInputSimulator inputSimulator)
        {
        }

        [DllImport("user32.dll")]
        private static extern void keybd_event(byte virtualKey, byte scanCode, uint flags, UIntPtr extraInfo);

        public IKeyboardSimulator KeyPress(VirtualKeyCode keyCode)
        {
            KeyDown(keyCode);
            KeyUp(keyCode);
            return this;
        }

        /// <summary>
        /// Holds the modifier down while the key is pressed.
        /// </summary>
        public IKeyboardSimulator ModifiedKeyStroke(VirtualKeyCode modifierKeyCode, VirtualKeyCode keyCode)
        {
            KeyDown(modifierKeyCode);
            KeyPress(keyCode);
            KeyUp(modifierKeyCode);
            return this;
        }

        private static void KeyDown(VirtualKeyCode keyCode)
        {
            keybd_event((byte)keyCode, 0, 0, UIntPtr.Zero);
        }

        private static void KeyUp(VirtualKeyCode keyCode)
        {
            keybd_event((byte)keyCode, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
        }
    }
}
