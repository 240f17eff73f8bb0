/*
 * Labels ruler ticks with the time elapsed since the ruler's left edge, not with a clock time, and
 * sets the tick list start buffer to zero.
 */
using System;
using Dranetia.Phoenix.Common.Converters;
using Dranetia.Phoenix.Common.Playback.Scrubber.View;

namespace Dranetia.Phoenix.ExportPlayer.DataTypes
{
    public class DurationRulerHelper : RulerHelper
    {
        public DurationRulerHelper(IRulerView rulerView) : base(rulerView) { }

        public override TimeSpan TickListStartBuffer => TimeSpan.Zero;

        protected override string GetTickText(RulerTickModel tick, bool limitedSpace)
        {
            // Pixel 0 is the origin. A tick 90 seconds after the time at the left edge is labelled
            // with a 90-second duration.
            var start = _rulerView.PixelToDateTime(0);
            var duration = tick.UtcDateTime - start;

            return TimeSpanToStringConverter.TimeSpanToString(duration, false, true);
        }
    }
}
