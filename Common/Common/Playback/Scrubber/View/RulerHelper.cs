using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Dranetia.Phoenix.UI.Timeline;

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
            foreach (RulerTickModel tick in LayTicks(start, end, interval))
            {
                tick.Text = GetTickText(tick, limitedSpace);
                ticks.Add(tick);
            }
            return ticks;
        }

        /// <summary>
        /// The ticks at whole multiples of the interval from TickListStartBuffer before start up to end.
        /// </summary>
        private IEnumerable<RulerTickModel> LayTicks(DateTime start, DateTime end, TimeSpan interval)
        {
            DateTime first = start - TickListStartBuffer;
            for (var tickTime = new DateTime(first.Ticks - first.Ticks % interval.Ticks, DateTimeKind.Utc); tickTime <= end; tickTime += interval)
            {
                yield return new RulerTickModel(tickTime, _rulerView.DateTimeToPixel(tickTime));
            }
        }

        /// <summary>
        /// Draws the ticks between start and end on the view's ruler canvas, one per interval of the zoom level;
        /// their labels only when drawLabels is set.
        /// </summary>
        public void DrawRange(DateTime start, DateTime end, bool limitedSpace, RulerZoomLevel zoomLevel, bool drawLabels)
        {
            Canvas canvas = _rulerView.RulerCanvas;
            if (canvas == null)
            {
                return;
            }
            canvas.Children.Clear();
            if (end <= start)
            {
                return;
            }
            foreach (RulerTickModel tick in LayTicks(start, end, GetInterval(zoomLevel)))
            {
                var line = new Line { X1 = tick.Pixel, X2 = tick.Pixel, Y1 = 0, Y2 = 4, Stroke = Brushes.Gray, StrokeThickness = 1 };
                canvas.Children.Add(line);
                if (drawLabels)
                {
                    tick.Text = GetTickText(tick, limitedSpace);
                    var label = new TextBlock { Text = tick.Text, FontSize = 10, Foreground = Brushes.Gray };
                    Canvas.SetLeft(label, tick.Pixel);
                    Canvas.SetTop(label, 4);
                    canvas.Children.Add(label);
                }
            }
        }

        /// <summary>
        /// The time between two ticks at a zoom level.
        /// </summary>
        private static TimeSpan GetInterval(RulerZoomLevel zoomLevel)
        {
            switch (zoomLevel)
            {
                case RulerZoomLevel.ZeroPointFiveSec: return TimeSpan.FromMilliseconds(500);
                case RulerZoomLevel.Fivesec: return TimeSpan.FromSeconds(5);
                case RulerZoomLevel.OneMin: return TimeSpan.FromMinutes(1);
                case RulerZoomLevel.FiveMin: return TimeSpan.FromMinutes(5);
                case RulerZoomLevel.TenMin: return TimeSpan.FromMinutes(10);
                case RulerZoomLevel.OneHour: return TimeSpan.FromHours(1);
                case RulerZoomLevel.SixHour: return TimeSpan.FromHours(6);
                case RulerZoomLevel.OneDay: return TimeSpan.FromDays(1);
                case RulerZoomLevel.OneWeek: return TimeSpan.FromDays(7);
                default: return TimeSpan.FromDays(30);
            }
        }

        protected virtual string GetTickText(RulerTickModel tick, bool limitedSpace)
        {
            return tick.UtcDateTime.ToLocalTime().ToString(limitedSpace ? "t" : "T");
        }
    }
}
