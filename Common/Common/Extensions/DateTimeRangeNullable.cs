using System;

namespace Dranetia.Phoenix.Common.Extensions
{
    /// <summary>
    /// A span between two times either of which may be unset; valid when both are set and the end
    /// comes after the start.
    /// </summary>
    public class DateTimeRangeNullable : IEquatable<DateTimeRangeNullable>
    {
        public DateTimeRangeNullable(DateTime? start, DateTime? end)
        {
            Start = start;
            End = end;
        }

        public DateTime? Start { get; }

        public DateTime? End { get; }

        public bool IsValid => Start.HasValue && End.HasValue && End.Value > Start.Value;

        /// <summary>
        /// The length of the span; null while either boundary is unset.
        /// </summary>
        public TimeSpan? Range => End - Start;

        /// <summary>
        /// Whether the time lies in the span, ends included; never for an invalid span.
        /// </summary>
        public bool IsWithinRange(DateTime time)
        {
            return IsValid && time >= Start.Value && time <= End.Value;
        }

        /// <summary>
        /// Whether the two ranges overlap; an open end reaches as far as time goes.
        /// </summary>
        public bool Intersects(DateTimeRangeNullable other)
        {
            if (other == null)
            {
                return false;
            }
            return (!Start.HasValue || !other.End.HasValue || Start.Value < other.End.Value)
                && (!other.Start.HasValue || !End.HasValue || other.Start.Value < End.Value);
        }

        public bool Intersects(DateTimeRange other)
        {
            return Intersects(new DateTimeRangeNullable(other.Start, other.End));
        }

        public bool Equals(DateTimeRangeNullable other)
        {
            return other != null && Start == other.Start && End == other.End;
        }

        public override bool Equals(object obj) => Equals(obj as DateTimeRangeNullable);

        public override int GetHashCode() => Start.GetHashCode() ^ End.GetHashCode();

        public override string ToString() => $"{Start:o} - {End:o}";
    }
}
