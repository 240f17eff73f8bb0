using System;
using System.Runtime.InteropServices;

namespace Dranetia.Phoenix.UI.Util.Keyboard
{
    /// <summary>
    /// Whether modifier keys are held down right now. It asks the system's asynchronous key state,
    /// so it answers on any thread (input devices call it from their own threads).
    /// </summary>
    public static class KeysDown
    {
        private const int VK_SHIFT = 0x10;
        private const int VK_CONTROL = 0x11;
        private const int VK_MENU = 0x12;

        /// <summary>
        /// Whether the key is one of the number pad's (digits and operators).
        /// </summary>
        public static bool IsKeyPadKey(System.Windows.Input.Key key)
        {
            return (key >= System.Windows.Input.Key.NumPad0 && key <= System.Windows.Input.Key.Divide);
        }

        public static bool IsShiftKeyHeldDown() => IsKeyHeldDown(VK_SHIFT);

        public static bool IsAltKeyHeldDown() => IsKeyHeldDown(VK_MENU);

        public static bool IsCtrlKeyHeldDown() => IsKeyHeldDown(VK_CONTROL);

        private static bool IsKeyHeldDown(int virtualKey)
        {
            try
            {
                return (GetAsyncKeyState(virtualKey) & 0x8000) != 0;
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                // No Windows keyboard to ask (e.g. under Mono on Linux): no key is held.
                return false;
            }
        }

        [DllImport("user32.dll")]
        private static extern short GetAsyncKeyState(int virtualKey);
    }
}
