using System;
using System.Collections.Generic;

namespace Dranetia.Phoenix.Common.Playback.Scrubber.View
{
    /// <summary>
    /// Lays the ticks of a timeline ruler: at a round interval that leaves room for the labels.
    /// </summary>
    public class RulerHelper
    {
        private const double MIN_TICK_SPACING = 80;

        private static readonly TimeSpan[] Intervals =
        {
            TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(30),
            TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(5), TimeSpan.FromMinutes(10), TimeSpan.FromMinutes(30),
            TimeSpan.FromHours(1), TimeSpan.FromHours(6), TimeSpan.FromDays(1)
        };

        protected readonly IRulerView _rulerView;

        public RulerHelper(IRulerView rulerView)
        {
            _rulerView = rulerView;
        }

        /// <summary>
        /// How far before the start of the ruler ticks are laid, so a label cut at the edge still shows.
        /// </summary>
        public virtual TimeSpan TickListStartBuffer => TimeSpan.FromMinutes(1);

        public IList<RulerTickModel> CreateTicks(DateTime start, double width)
        {
            var ticks = new List<RulerTickModel>();
            DateTime end = _rulerView.PixelToDateTime(width);
            if (width <= 0 || end <= start)
            {
                return ticks;
            }
            double pixelsPerTick = 0;
            TimeSpan interval = Intervals[Intervals.Length - 1];
            foreach (TimeSpan candidate in Intervals)
            {
                pixelsPerTick = width * candidate.Ticks / (end - start).Ticks;
                if (pixelsPerTick >= MIN_TICK_SPACING)
                {
                    interval = candidate;
                    break;
                }
            }
            bool limitedSpace = pixelsPerTick < MIN_TICK_SPACING * 1.5;
            DateTime first = start - TickListStartBuffer;
            DateTime tickTime = new DateTime(first.Ticks - first.Ticks % interval.Ticks, DateTimeKind.Utc);
            for (; tickTime <= end; tickTime += interval)
            {
                var tick = new RulerTickModel(tickTime, _rulerView.DateTimeToPixel(tickTime));
                tick.Text = GetTickText(tick, limitedSpace);
                ticks.Add(tick);
            }
            return ticks;
        }

        protected virtual string GetTickText(RulerTickModel tick, bool limitedSpace)
        {
            return tick.UtcDateTime.ToLocalTime().ToString(limitedSpace ? "t" : "T");
        }
    }
}
