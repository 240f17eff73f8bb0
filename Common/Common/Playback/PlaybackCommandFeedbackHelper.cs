using System.Collections.Generic;

namespace Dranetia.Phoenix.Common.Playback
{
    /// <summary>
    /// Maps a playback speed or a jump in seconds to the feedback that shows it.
    /// </summary>
    public static class PlaybackCommandFeedbackHelper
    {
        private static readonly Dictionary<double, PlaybackCommandFeedback> _speeds = new Dictionary<double, PlaybackCommandFeedback>
        {
            { 0, PlaybackCommandFeedback.Pause },
            { 1, PlaybackCommandFeedback.Play },
            { 0.125, PlaybackCommandFeedback.FastForwardEighth },
            { 0.25, PlaybackCommandFeedback.FastForwardQuarter },
            { 0.5, PlaybackCommandFeedback.FastForwardHalf },
            { 2, PlaybackCommandFeedback.FastForward2 },
            { 4, PlaybackCommandFeedback.FastForward4 },
            { 8, PlaybackCommandFeedback.FastForward8 },
            { 16, PlaybackCommandFeedback.FastForward16 },
            { 32, PlaybackCommandFeedback.FastForward32 },
            { 64, PlaybackCommandFeedback.FastForward64 },
            { 128, PlaybackCommandFeedback.FastForward128 },
            { -0.125, PlaybackCommandFeedback.FastReverseEighth },
            { -0.25, PlaybackCommandFeedback.FastReverseQuarter },
            { -0.5, PlaybackCommandFeedback.FastReverseHalf },
            { -1, PlaybackCommandFeedback.FastReverse1 },
            { -2, PlaybackCommandFeedback.FastReverse2 },
            { -4, PlaybackCommandFeedback.FastReverse4 },
            { -8, PlaybackCommandFeedback.FastReverse8 },
            { -16, PlaybackCommandFeedback.FastReverse16 },
            { -32, PlaybackCommandFeedback.FastReverse32 },
            { -64, PlaybackCommandFeedback.FastReverse64 },
            { -128, PlaybackCommandFeedback.FastReverse128 },
        };

        private static readonly Dictionary<int, PlaybackCommandFeedback> _jumps = new Dictionary<int, PlaybackCommandFeedback>
        {
            { -30, PlaybackCommandFeedback.JumpBackThirtySeconds },
            { -60, PlaybackCommandFeedback.JumpBackMinute },
            { -1800, PlaybackCommandFeedback.JumpBackThirtyMinutes },
            { -3600, PlaybackCommandFeedback.JumpBackHour },
            { 30, PlaybackCommandFeedback.JumpForwardThirtySeconds },
            { 60, PlaybackCommandFeedback.JumpForwardMinute },
            { 1800, PlaybackCommandFeedback.JumpForwardThirtyMinutes },
            { 3600, PlaybackCommandFeedback.JumpForwardHour },
        };

        /// <summary>
        /// The feedback for playing at the given speed; None for a speed that has none.
        /// </summary>
        public static PlaybackCommandFeedback CalculatePlayCommand(double speed)
        {
            return _speeds.TryGetValue(speed, out var feedback) ? feedback : PlaybackCommandFeedback.None;
        }

        /// <summary>
        /// The feedback for a jump of the given seconds (negative: back); None for a jump that has none.
        /// </summary>
        public static PlaybackCommandFeedback CalculateJumpCommand(int seconds)
        {
            return _jumps.TryGetValue(seconds, out var feedback) ? feedback : PlaybackCommandFeedback.None;
        }
    }
}
