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

        /// <summary>
        /// Gives the target the values of the source (nothing when either is missing).
        /// </summary>
        public static void Update(Dranetia.Phoenix.DataTypes.Streaming.PlayParameter target, IPlayParameter source)
        {
            if (target == null || source == null)
            {
                return;
            }
            target.Speed = source.Speed;
            target.Time = source.Time;
            target.RequestTime = source.RequestTime;
            target.DecoderOperation = source.DecoderOperation;
            target.ResumeSpeed = source.ResumeSpeed;
        }
    }
}
