/*
 * Draws a time ruler across its template canvas and converts between times and horizontal pixel
 * positions. Start and End set the range, and changing them triggers a new arrange.
 * ArrangeOverride schedules a delayed redraw that picks a zoom level from the time one label width
 * covers, stores it in the read-only ZoomLevel and hands the drawing to RulerHelper.
 * DateTimeToPixel and PixelToDateTime scale linearly over the canvas's actual width.
 * ScopeInMinutes reads the viewport of the scrubber on the enclosing TimelineControl, found
 * through the visual tree.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Playback.Scrubber.View;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.Timeline;

namespace Dranetia.Phoenix.UI.Core.Components.TimelineControl
{
    /// <summary>
    /// Interaction logic for TimeLineRuler.xaml
    /// </summary>
    [TemplatePart(Name = "PART_Timeline", Type = typeof(Canvas))]
    public class TimelineRuler : Control, IRulerView
    {
        /// <summary>
        /// Width reserved for each time label. Zoom levels are chosen by the time this many pixels
        /// covers, and no ticks are drawn when the ruler is narrower than one label.
        /// </summary>
        protected static readonly double _LabelWidth = 60;
        /// <summary>
        /// Thresholds in ticks, compared in ascending order against the time covered by one label
        /// width to choose the zoom level.
        /// </summary>
        private static readonly long _TicksPerSecondThreshold = TimeSpan.TicksPerSecond;
        private static readonly long _TicksPerFiveSecondThreshold = TimeSpan.TicksPerSecond * 5L;
        private static readonly long _TicksPerMinuteThreshold = TimeSpan.TicksPerMinute;
        private static readonly long _TicksPerTenMinuteThreshold = TimeSpan.TicksPerMinute * 10L;
        private static readonly long _TicksPerHourThreshold = TimeSpan.TicksPerHour;
        private static readonly long _TicksPerSixHourThreshold = TimeSpan.TicksPerHour * 6L;
        private static readonly long _TicksPerDayThreshold = TimeSpan.TicksPerDay;
        private static readonly long _TicksPerWeekThreshold = TimeSpan.TicksPerDay * 7L;
        private static readonly long _TicksPerMonthThreshold = TimeSpan.TicksPerDay * 30L;

        protected Canvas _ruler;

        public static readonly DependencyProperty StartProperty =
            DependencyProperty.Register("Start", typeof(DateTime), typeof(TimelineRuler),
                                        new FrameworkPropertyMetadata(DateTime.UtcNow, FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty EndProperty =
            DependencyProperty.Register("End", typeof(DateTime), typeof(TimelineRuler),
                                        new FrameworkPropertyMetadata(DateTime.UtcNow, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Read-only dependency property; only the delayed drawing action in ArrangeOverride sets
        /// it.
        /// </summary>
        public static readonly DependencyPropertyKey ZoomLevelPropertyKey =
            DependencyProperty.RegisterReadOnly("ZoomLevel", typeof(RulerZoomLevel), typeof(TimelineRuler),
                                                new FrameworkPropertyMetadata(RulerZoomLevel.TenMin));

        public static readonly DependencyProperty ZoomLevelProperty = ZoomLevelPropertyKey.DependencyProperty;

        public static readonly DependencyProperty TickAlignmentProperty =
            DependencyProperty.Register("TickAlignment", typeof(VerticalAlignment), typeof(TimelineRuler),
                                        new FrameworkPropertyMetadata(VerticalAlignment.Top, FrameworkPropertyMetadataOptions.AffectsArrange));

        static TimelineRuler()
        {
            // Configure TimelineRuler to reference the generic control template responsible for displaying the template
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TimelineRuler), new FrameworkPropertyMetadata(typeof(TimelineRuler)));
        }

        /// <summary>
        /// Delays tick redraws raised by arrange passes by 50 ms.
        /// </summary>
        private readonly ActionDelayer _drawTickDelayer = new ActionDelayer(TimeSpan.FromMilliseconds(50), true, true);
        private UIElement _rootElement;
        private readonly RulerHelper _rulerHelper;
        private TimelineControl _timelineControl;

        public TimelineRuler()
        {
            _rulerHelper = new RulerHelper(this);
        }

        public DateTime Start
        {
            get { return (DateTime)GetValue(StartProperty); }
            set { SetValue(StartProperty, value); }
        }

        public DateTime End
        {
            get { return (DateTime)GetValue(EndProperty); }
            set { SetValue(EndProperty, value); }
        }

        public RulerZoomLevel ZoomLevel
        {
            get { return (RulerZoomLevel)GetValue(ZoomLevelProperty); }
            private set { SetValue(ZoomLevelPropertyKey, value); }
        }

        public VerticalAlignment TickAlignment
        {
            get { return (VerticalAlignment)GetValue(TickAlignmentProperty); }
            set { SetValue(TickAlignmentProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The template must contain a Canvas named PART_Ruler. RulerCanvas returns this field,
            // and both conversions read its width.
            _ruler = Template.FindName("PART_Ruler", this) as Canvas;
            _rootElement = Template.FindName("Root", this) as UIElement;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var size = finalSize;

            if (_rootElement != null)
            {
                _rootElement.Arrange(new Rect(0, 0, size.Width, size.Height));
            }

            // Drawing is skipped for an empty or inverted range, or when the width cannot fit one
            // label; the width check also keeps CalculateZoomLevel from dividing by zero.
            if (Start < End && size.Width >= _LabelWidth)
            {
                // The lambda captures size, so the delayed draw uses the width from this arrange
                // pass.
                _drawTickDelayer.Execute(() =>
                {
                    var zoomLevel = CalculateZoomLevel(size.Width);
                    ZoomLevel = zoomLevel;
                  
                    _rulerHelper.DrawRange(Start, End, false, zoomLevel, true);
                });
            }

            return finalSize;
        }

        /// <summary>
        /// Example: a one-hour range (36,000,000,000 ticks) over 600 pixels gives 60,000,000 ticks
        /// per pixel. Times 60, that is 3,600,000,000 ticks, or six minutes per label, which is at
        /// least one minute but under ten, so FiveMin is returned.
        /// </summary>
        private RulerZoomLevel CalculateZoomLevel(double width)
        {
            var totalSeconds = End - Start;
            // Long arithmetic divides before it multiplies, so ticks per pixel is truncated before
            // it is scaled to a label width.
            long scaleNumber = totalSeconds.Ticks / (long)Math.Floor(width) * (long)_LabelWidth;

            if (scaleNumber < _TicksPerSecondThreshold)
            {
                return RulerZoomLevel.ZeroPointFiveSec;
            }

            if (scaleNumber < _TicksPerFiveSecondThreshold)
            {
                return RulerZoomLevel.Fivesec;
            }

            if (scaleNumber < _TicksPerMinuteThreshold)
            {
                return RulerZoomLevel.OneMin;
            }

            if (scaleNumber < _TicksPerTenMinuteThreshold)
            {
                return RulerZoomLevel.FiveMin;
            }

            if (scaleNumber < _TicksPerHourThreshold)
            {
                return RulerZoomLevel.TenMin;
            }

            if (scaleNumber < _TicksPerSixHourThreshold)
            {
                return RulerZoomLevel.OneHour;
            }

            if (scaleNumber < _TicksPerDayThreshold)
            {
                return RulerZoomLevel.SixHour;
            }

            if (scaleNumber < _TicksPerWeekThreshold)
            {

                return RulerZoomLevel.OneDay;
            }

            if (scaleNumber < _TicksPerMonthThreshold)
            {
                return RulerZoomLevel.OneWeek;
            }

            return RulerZoomLevel.OneMonth;
        }

        /// <summary>
        /// Maps a time linearly onto the canvas, returning 0 while the canvas has no width.
        /// Example: width 1000, a ten-minute range and a time five minutes after Start give 500.
        /// With relativeTo, the point is translated from this control into that element's
        /// coordinates.
        /// </summary>
        public double DateTimeToPixel(DateTime dateTime, UIElement relativeTo = null)
        {
            if (RulerCanvas.ActualWidth == 0)
            {
                return 0;
            }

            var totalSeconds = End - Start;
            // Canvas width divided by the range in ticks, which gives pixels per tick.
            var ticksPerPixel = RulerCanvas.ActualWidth / totalSeconds.Ticks;
            var diffTime = dateTime - Start;
            var pixelsFromStart = diffTime.Ticks * ticksPerPixel;

            if (relativeTo != null)
            {
                pixelsFromStart = TranslatePoint(new Point(pixelsFromStart, 0), relativeTo).X;
            }

            return pixelsFromStart;
        }

        double IRulerView.DateTimeToPixel(DateTime dateTime) => DateTimeToPixel(dateTime);

        /// <summary>
        /// Inverse of DateTimeToPixel. Example: width 1000, a ten-minute range and pixel 250 give
        /// Start plus 2.5 minutes; Start is returned while the canvas has no width.
        /// </summary>
        public DateTime PixelToDateTime(double pixel)
        {
            if (RulerCanvas.ActualWidth == 0)
            {
                return Start;
            }

            var totalSeconds = End - Start;
            var ticksPerPixel = totalSeconds.Ticks / RulerCanvas.ActualWidth;
            return Start.AddTicks((long)(pixel * ticksPerPixel));
        }

        /// <summary>
        /// Length of the scrubber's visible viewport in minutes, or 0 when no enclosing
        /// TimelineControl or scrubber is found.
        /// </summary>
        public double ScopeInMinutes
        {
            get
            {
                var scrubber = TimelineControl?.TimelineScrubber;
                return scrubber != null ? (scrubber.ViewportEndTime - scrubber.ViewportStartTime).TotalMinutes : 0;
            }
        }

        public bool IsReady => IsLoaded;

        public Canvas RulerCanvas => _ruler;

        /// <summary>
        /// The parent is found by walking the visual tree and then cached; while none is found,
        /// every access searches again.
        /// </summary>
        private TimelineControl TimelineControl => _timelineControl ?? (_timelineControl = this.FindVisualParent<TimelineControl>());
    }
}
