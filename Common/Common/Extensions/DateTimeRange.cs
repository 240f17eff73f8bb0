using System;

namespace Dranetia.Phoenix.Common.Extensions
{
    /// <summary>
    /// A span between two times.
    /// </summary>
    public struct DateTimeRange
    {
        public DateTimeRange(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
        }

        public DateTime Start { get; }

        public DateTime End { get; }
    }
}
