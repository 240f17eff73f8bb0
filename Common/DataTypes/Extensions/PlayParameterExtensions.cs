using System;
using NodaTime;
using Dranetia.Phoenix.Interfaces.Streaming;

namespace Dranetia.Phoenix.DataTypes.Extensions
{
    public static class PlayParameterExtensions
    {
        /// <summary>
        /// True when the media time reached now lies within start and end, both included.
        /// </summary>
        public static bool IsCurrentPlayTimeWithinRange(this IPlayParameter param, IClock clock, DateTime start, DateTime end)
        {
            DateTime current = param.GetCurrentPlaybackTime(clock).ToDateTimeUtc();
            return current >= start && current <= end;
        }
    }
}
