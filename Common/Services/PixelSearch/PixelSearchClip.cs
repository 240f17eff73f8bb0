using System;
using System.Globalization;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.Services.PixelSearch
{
    /// <summary>
    /// A span of recorded video in which the searched pixels changed, in local time.
    /// </summary>
    public class PixelSearchClip
    {
        public PixelSearchClip(DateTime startTime, DateTime endTime)
        {
            StartTime = startTime;
            EndTime = endTime;
        }

        public PixelSearchClip(ISerClip clip)
            : this(ParseLocal(clip.StartTime), ParseLocal(clip.EndTime))
        {
        }

        public DateTime StartTime { get; }

        public DateTime EndTime { get; }

        public override string ToString()
        {
            // "o" is the round-trip format, which keeps the full precision and the kind of the
            // time.
            return $"Pixel search clip {StartTime:o} - {EndTime:o}";
        }

        private static DateTime ParseLocal(string time)
        {
            // Text with no zone is taken as UTC, and text with an offset is converted to UTC; both
            // are then turned into local time. Throws on null or unparsable text.
            return DateTime.Parse(time, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal).ToLocalTime();
        }
    }
}
