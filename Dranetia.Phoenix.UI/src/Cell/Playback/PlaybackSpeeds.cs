namespace Dranetia.Phoenix.UI.Cell.Playback
{
    using System;
    using System.Collections.ObjectModel;
    using Dranetia.Phoenix.Common.Playback;

    /// <summary>
    /// Used for displaying playback speed values and updating a playback cell.
    /// </summary>
    public class PlaybackSpeeds
    {
        public const double REVERSE_128X = -128.0;
        public const double REVERSE_64X = -64.0;
        public const double REVERSE_32X = -32.0;
        public const double REVERSE_16X = -16.0;
        public const double REVERSE_8X = -8.0;
        public const double REVERSE_4X = -4.0;
        public const double REVERSE_2X = -2.0;
        public const double REVERSE_1X = -1.0;
        public const double REVERSE_HALF = -0.5;
        public const double REVERSE_QUARTER = -0.25;
        public const double REVERSE_EIGHTH = -0.125;
        public const double STOP = 0.0;
        public const double FORWARD_EIGHTH = 0.125;
        public const double FORWARD_QUARTER = 0.25;
        public const double FORWARD_HALF = 0.5;
        public const double FORWARD_1X = 1.0;
        public const double FORWARD_2X = 2.0;
        public const double FORWARD_4X = 4.0;
        public const double FORWARD_8X = 8.0;
        public const double FORWARD_16X = 16.0;
        public const double FORWARD_32X = 32.0;
        public const double FORWARD_64X = 64.0;
        public const double FORWARD_128X = 128.0;

        /// <summary>
        /// All speeds (indices reflect the slider values; 0 to 22)
        /// </summary>
        public static readonly ReadOnlyCollection<double> Speeds = new ReadOnlyCollection<double>(
            ((Func<double[]>)(() =>
            {
                // Index order is part of the contract: slider position i maps to Speeds[i]. Index
                // 11 is STOP, 0 to 10 are reverse and 12 to 22 are forward, so the array must hold
                // exactly 23 entries.
                var speeds = new double[23];
                var speedIndex = 0;

                // do backwards
                speeds[speedIndex++] = REVERSE_128X;
                speeds[speedIndex++] = REVERSE_64X;
                speeds[speedIndex++] = REVERSE_32X;
                speeds[speedIndex++] = REVERSE_16X;
                speeds[speedIndex++] = REVERSE_8X;
                speeds[speedIndex++] = REVERSE_4X;
                speeds[speedIndex++] = REVERSE_2X;
                speeds[speedIndex++] = REVERSE_1X;
                speeds[speedIndex++] = REVERSE_HALF;
                speeds[speedIndex++] = REVERSE_QUARTER;
                speeds[speedIndex++] = REVERSE_EIGHTH;

                // stop
                speeds[speedIndex++] = STOP;

                // forward
                speeds[speedIndex++] = FORWARD_EIGHTH;
                speeds[speedIndex++] = FORWARD_QUARTER;
                speeds[speedIndex++] = FORWARD_HALF;
                speeds[speedIndex++] = FORWARD_1X;
                speeds[speedIndex++] = FORWARD_2X;
                speeds[speedIndex++] = FORWARD_4X;
                speeds[speedIndex++] = FORWARD_8X;
                speeds[speedIndex++] = FORWARD_16X;
                speeds[speedIndex++] = FORWARD_32X;
                speeds[speedIndex++] = FORWARD_64X;
                // The last slot is written without incrementing, so the index ends at 22, the
                // final valid position.
                speeds[speedIndex] = FORWARD_128X;

                return speeds;
            }))());

        /// <summary>
        /// Determines if the specified speed is a 'legitimate' 'non-paused' speed.
        /// </summary>
        /// <param name="speed">The speed.</param>
        /// <returns>True, if the specified speed is a 'legitimate' 'non-paused' speed.</returns>
        public static bool IsLegitimateNonPausedSpeed(double speed)
        {
            // if the playback speed itself is one of our 'legit' ones and it's a non-zero speed, we're in good shape.
            return Speeds.Contains(speed) && !(speed == STOP);
        }

        /// <summary>
        /// Determines if the specified speed is a fractional speed.
        /// </summary>
        /// <param name="speed">The speed.</param>
        /// <returns>True, if the specified speed is a fractional speed.</returns>
        public static bool IsFractionalSpeed(double speed)
        {
            // True for any speed with a fractional part, e.g. 0.25 and -0.5, and false for whole
            // speeds such as 2 or -1. The check uses exact double comparison, which holds for the
            // binary fractions in this table.
            return !(Math.Floor(speed) == speed);
        }

        /// <summary>
        /// Determines if the specified speed index is a fractional speed index.
        /// </summary>
        public static bool IsFractionalSpeedIndex(int speedIndex)
        {
            // Throws ArgumentOutOfRangeException if the index is outside 0 to 22.
            return IsFractionalSpeed(Speeds[speedIndex]);
        }

        /// <summary>
        /// Determines if the specified speed index is stopped speed index.
        /// </summary>
        public static bool IsStoppedSpeedIndex(int speedIndex)
        {
            return Speeds[speedIndex] == STOP;
        }
    }
}
