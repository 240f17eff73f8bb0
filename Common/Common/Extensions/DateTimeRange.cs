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
        /// The length of the span.
        /// </summary>
        public TimeSpan Duration => End - Start;

        /// <summary>
        /// True when the time lies within the span, both ends included.
        /// </summary>
        public bool Contains(DateTime time)
        {
            return time >= Start && time <= End;
        }

        /// <summary>
        /// The range with the kind given put on the ends whose kind is unspecified.
        /// </summary>
        public DateTimeRange SpecifyKindIfUnspecified(DateTimeKind kind)
        {
            return new DateTimeRange(
                Start.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(Start, kind) : Start,
                End.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(End, kind) : End);
        }

        public static bool operator ==(DateTimeRange left, DateTimeRange right)
        {
            return left.Start == right.Start && left.End == right.End;
        }

        public static bool operator !=(DateTimeRange left, DateTimeRange right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            return obj is DateTimeRange other && this == other;
        }

        public override int GetHashCode()
        {
            return Start.GetHashCode() ^ End.GetHashCode();
        }
    }
}
