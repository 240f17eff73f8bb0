// Stand-in for WpfUsbHidLibrary: the KBD5000 as a whole: the playback speed state its jog and joystick share, and the
// keypad's key presses typed into the focused window.
using System;
using System.Runtime.InteropServices;

namespace WpfUsbHidLibrary.Devices
{
    public static class KBD5000
    {
        private const uint KEYEVENTF_KEYUP = 0x0002;

        public static bool ShuttleIsControllingSpeed { get; set; }

        public static bool PlaybackSpeedLocked { get; set; }

        /// <summary>
        /// Presses and releases the virtual key.
        /// </summary>
        public static void HandleKeypress(byte virtualKey)
        {
            keybd_event(virtualKey, 0, 0, UIntPtr.Zero);
            keybd_event(virtualKey, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
        }

        [DllImport("user32.dll")]
        private static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, UIntPtr dwExtraInfo);
    }
}
