using System;

namespace Dranetia.Phoenix.Common.Extensions
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// True when the time lies within start and end, both included.
        /// </summary>
        public static bool IsBetween(this DateTime time, DateTime start, DateTime end)
        {
            return time >= start && time <= end;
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
