namespace Dranetia.Phoenix.Common.Util.Joystick
{
    /// <summary>
    /// The command bits of a joystick's Buttons mask. A device sets the bit of each command its
    /// pressed buttons stand for; bits 28 to 31 are set once when an iris or focus button is
    /// released, to stop that movement.
    /// </summary>
    public static class ButtonCommands
    {
        /// <summary>
        /// Bits 0 to 14 each stand for one command. Several may be set in one mask, and each test
        /// below looks only at its own bits.
        /// </summary>
        public const uint GO_HOME = 1u << 0;
        public const uint SHOW_HELP = 1u << 1;
        public const uint SNAPSHOT = 1u << 2;
        public const uint LAST_CAMERA = 1u << 3;
        public const uint CLOSE_IRIS = 1u << 4;
        public const uint OPEN_IRIS = 1u << 5;
        public const uint INCREASE_FOCUS = 1u << 6;
        public const uint DECREASE_FOCUS = 1u << 7;
        public const uint ACTIVATE_FULL_SCREEN = 1u << 8;
        public const uint PREV_CAMERA = 1u << 9;
        public const uint NEXT_CAMERA = 1u << 10;
        public const uint ACTIVATE_PTZ = 1u << 11;
        public const uint ACTIVATE_PLAYBACK = 1u << 12;
        public const uint ADD_BOOKMARK = 1u << 13;
        public const uint SHOW_JUMP_TO_POPUP = 1u << 14;
        /// <summary>
        /// Escape sits apart from the other commands, at bit 24.
        /// </summary>
        public const uint ESCAPE = 1u << 24;
        /// <summary>
        /// The two bits give 0x30000000. Either bit alone, 0x10000000 or 0x20000000, reads as stop
        /// iris.
        /// </summary>
        public const uint STOP_IRIS = (1u << 28) | (1u << 29);
        /// <summary>
        /// The two bits give 0xC0000000. The unsigned shift keeps bit 31 from becoming a sign bit.
        /// </summary>
        public const uint STOP_FOCUS = (1u << 30) | (1u << 31);

        /// <summary>
        /// Any nonzero mask counts, including bits that no command uses.
        /// </summary>
        public static bool AnyButtonsSet(uint buttons) => buttons != 0;

        public static bool GoHomeSet(uint buttons) => (buttons & GO_HOME) != 0;

        public static bool ShowHelpSet(uint buttons) => (buttons & SHOW_HELP) != 0;

        public static bool SnapshotSet(uint buttons) => (buttons & SNAPSHOT) != 0;

        public static bool LastCameraSet(uint buttons) => (buttons & LAST_CAMERA) != 0;

        public static bool CloseIrisSet(uint buttons) => (buttons & CLOSE_IRIS) != 0;

        public static bool OpenIrisSet(uint buttons) => (buttons & OPEN_IRIS) != 0;

        /// <summary>
        /// True when either of the two stop bits is set, not only when both are.
        /// </summary>
        public static bool StopIrisSet(uint buttons) => (buttons & STOP_IRIS) != 0;

        public static bool IncreaseFocusSet(uint buttons) => (buttons & INCREASE_FOCUS) != 0;

        public static bool DecreaseFocusSet(uint buttons) => (buttons & DECREASE_FOCUS) != 0;

        public static bool StopFocusSet(uint buttons) => (buttons & STOP_FOCUS) != 0;

        public static bool ActivateFullScreenSet(uint buttons) => (buttons & ACTIVATE_FULL_SCREEN) != 0;

        public static bool PrevCameraSet(uint buttons) => (buttons & PREV_CAMERA) != 0;

        public static bool NextCameraSet(uint buttons) => (buttons & NEXT_CAMERA) != 0;

        public static bool ActivatePtzSet(uint buttons) => (buttons & ACTIVATE_PTZ) != 0;

        public static bool ActivatePlaybackSet(uint buttons) => (buttons & ACTIVATE_PLAYBACK) != 0;

        public static bool AddBookmarkSet(uint buttons) => (buttons & ADD_BOOKMARK) != 0;

        public static bool ShowJumpToPopupSet(uint buttons) => (buttons & SHOW_JUMP_TO_POPUP) != 0;

        public static bool EscapeSet(uint buttons) => (buttons & ESCAPE) != 0;
    }
}
