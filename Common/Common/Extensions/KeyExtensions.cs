using System.Windows.Input;

namespace Dranetia.Phoenix.Common.Extensions
{
    public static class KeyExtensions
    {
        /// <summary>
        /// Whether Ctrl is held down (the key event's keyboard, else the primary keyboard).
        /// </summary>
        public static bool IsControlKeyDown(this KeyEventArgs e) => (Modifiers(e) & ModifierKeys.Control) != 0;

        public static bool IsShiftKeyDown(this KeyEventArgs e) => (Modifiers(e) & ModifierKeys.Shift) != 0;

        public static bool IsAltKeyDown(this KeyEventArgs e) => (Modifiers(e) & ModifierKeys.Alt) != 0;

        private static ModifierKeys Modifiers(KeyEventArgs e) => e?.KeyboardDevice?.Modifiers ?? Keyboard.Modifiers;

        public static bool IsArrowKey(this Key key)
        {
            return key == Key.Left || key == Key.Right || key == Key.Up || key == Key.Down;
        }

        /// <summary>
        /// Whether the key is a modifier key (Ctrl, Alt, Shift, Windows), left or right.
        /// </summary>
        public static bool IsModifierKey(this Key key)
        {
            return key == Key.LeftCtrl || key == Key.RightCtrl || key == Key.LeftAlt || key == Key.RightAlt ||
                   key == Key.LeftShift || key == Key.RightShift || key == Key.LWin || key == Key.RWin || key == Key.System;
        }

        /// <summary>
        /// Whether the key is a digit of the main keyboard or of the number pad.
        /// </summary>
        public static bool IsNumberKey(this Key key)
        {
            return (key >= Key.D0 && key <= Key.D9) || (key >= Key.NumPad0 && key <= Key.NumPad9);
        }
    }
}
