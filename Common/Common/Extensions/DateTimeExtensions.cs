using System;

namespace Dranetia.Phoenix.Common.Extensions
{
    public static class DateTimeExtensions
    {
        public static DateTime Min(this DateTime first, DateTime second)
        {
            return first <= second ? first : second;
        }

        public static DateTime Max(this DateTime first, DateTime second)
        {
            return first >= second ? first : second;
        }

        /// <summary>
        /// True when at least the duration has passed since the time (read against the clock of the time's Kind).
        /// </summary>
        public static bool HasDurationElapsed(this DateTime time, TimeSpan duration)
        {
            DateTime now = time.Kind == DateTimeKind.Utc ? DateTime.UtcNow : DateTime.Now;
            return now - time >= duration;
        }

        /// <summary>
        /// True when the time lies within start and end, both included.
        /// </summary>
        public static bool IsBetween(this DateTime time, DateTime start, DateTime end)
        {
            return time >= start && time <= end;
        }

        /// <summary>
        /// The time in the current culture's general date and long time form ("G").
        /// </summary>
        public static string ToGeneralLongTimeString(this DateTime time)
        {
            return time.ToString("G", System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Refuses a time whose Kind is not Utc.
        /// </summary>
        public static void ThrowIfNotUtc(this DateTime time)
        {
            if (time.Kind != DateTimeKind.Utc)
            {
                throw new ArgumentException($"Expected a UTC time but got {time} of kind {time.Kind}.", nameof(time));
            }
        }

        /// <summary>
        /// The time with everything below the unit dropped (12:00:05.750 to the second is 12:00:05), keeping its kind.
        /// </summary>
        public static DateTime Truncate(this DateTime time, TruncateType type = TruncateType.Second)
        {
            long unit;
            switch (type)
            {
                case TruncateType.Millisecond:
                    unit = TimeSpan.TicksPerMillisecond;
                    break;
                case TruncateType.Minute:
                    unit = TimeSpan.TicksPerMinute;
                    break;
                default:
                    unit = TimeSpan.TicksPerSecond;
                    break;
            }
            return new DateTime(time.Ticks - time.Ticks % unit, time.Kind);
        }
    }
}
