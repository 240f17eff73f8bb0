using System;

namespace Dranetia.Phoenix.Common.Extensions
{
    /// <summary>
    /// A span between two times.
    /// </summary>
    public struct DateTimeRange
    {
        public static readonly DateTimeRange MinValue = new DateTimeRange(DateTime.MinValue, DateTime.MinValue);

        public DateTimeRange(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
        }

        public DateTime Start { get; }

        public DateTime End { get; }

        /// <summary>
        /// True when the time lies within the span, both ends included.
        /// </summary>
        public bool Contains(DateTime time)
        {
            return time >= Start && time <= End;
        }
    }
}
