using System;

namespace Dranetia.Phoenix.Common.Extensions
{
    public static class DateTimeExtensions
    {
        public static DateTime Min(DateTime first, DateTime second)
        {
            return first <= second ? first : second;
        }

        public static DateTime Max(DateTime first, DateTime second)
        {
            return first >= second ? first : second;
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
    }
}
