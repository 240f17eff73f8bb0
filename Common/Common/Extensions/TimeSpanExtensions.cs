using System;

namespace Dranetia.Phoenix.Common.Extensions
{
    public static class TimeSpanExtensions
    {
        /// <summary>
        /// The longer of the two spans.
        /// </summary>
        public static TimeSpan Max(this TimeSpan first, TimeSpan second)
        {
            return first >= second ? first : second;
        }

        /// <summary>
        /// The shorter of the two spans.
        /// </summary>
        public static TimeSpan Min(this TimeSpan first, TimeSpan second)
        {
            return first <= second ? first : second;
        }
    }
}
