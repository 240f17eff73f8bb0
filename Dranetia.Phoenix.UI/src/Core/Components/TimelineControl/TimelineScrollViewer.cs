/*
 * A ScrollViewer for the timeline that converts between times in Range and horizontal pixels, and
 * places a knob for CurrentTime. Export adorners, dragging, live mode and zooming are handled by
 * four helper objects. Each helper is built in the constructor around this viewer and initialized
 * in OnApplyTemplate, once the named template parts have been looked up. Changes to size, extent
 * width, data context, CurrentTime, Range or IsLive all call the drag helper's SyncKnobToPosition.
 * A mouse wheel over a scrollbar scrolls as usual; anywhere else it goes to the zoom helper, which
 * in the end pushes a new range to the playback manager.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Tab.Investigation;

namespace Dranetia.Phoenix.UI.Core.Components.TimelineControl
{
    public class TimelineScrollViewer : ScrollViewer
	{
		/// <summary>
		/// Distance from the right edge of the non-frozen canvas at which PlaceKnob centres the
		/// knob while live, or while just leaving live. It is static and writable, so a change
		/// applies to every viewer.
		/// </summary>
		public static double KNOB_LIVE_POSITION_OFFSET = 36;

		/// <summary>
		/// The default DateTime.UtcNow is read once, when the metadata is created, so every viewer
		/// that never sets CurrentTime shares that same moment.
		/// </summary>
		public static readonly DependencyProperty CurrentTimeProperty = DependencyProperty.Register("CurrentTime", typeof(DateTime), typeof(TimelineScrollViewer),
            new FrameworkPropertyMetadata(DateTime.UtcNow, FrameworkPropertyMetadataOptions.AffectsArrange, CurrentTimeChanged));

        public static readonly DependencyProperty PlaybackManagerProperty =
            DependencyProperty.Register("PlaybackManager", typeof(ISyncPlaybackManager), typeof(TimelineScrollViewer),
                new FrameworkPropertyMetadata(null));

        /// <summary>
        /// The default range is the hour before type initialization. It is a single instance shared
        /// by every viewer that never sets Range.
        /// </summary>
        public static readonly DependencyProperty RangeProperty = DependencyProperty.Register("Range", typeof(DateTimeRange), typeof(TimelineScrollViewer),
			new FrameworkPropertyMetadata(new DateTimeRange(DateTime.UtcNow.AddHours(-1), DateTime.UtcNow),
				FrameworkPropertyMetadataOptions.AffectsArrange, RangeChanged));

		public static readonly DependencyProperty IsLiveProperty = DependencyProperty.Register("IsLive", typeof(bool), typeof(TimelineScrollViewer),
			new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsArrange, IsLiveChanged));

		public static readonly DependencyProperty KnobCenterProperty = DependencyProperty.Register("KnobCenter", typeof(double), typeof(TimelineScrollViewer),
			new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsArrange));

		public static readonly DependencyProperty NonFrozenColumnsViewportHorizontalOffsetProperty = DependencyProperty.Register("NonFrozenColumnsViewportHorizontalOffset", typeof(double), typeof(TimelineScrollViewer),
			new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsArrange));

        private readonly TimelineExportHelper _exportHelper;
        private readonly TimelineDragHelper _dragHelper;
        private readonly TimelineLiveHelper _liveHelper;
        private readonly TimelineZoomHelper _zoomHelper;

        /// <summary>
        /// Static, so it is shared by all viewers: IsLiveChanged on any viewer sets it, and the
        /// next PlaceKnob on any viewer clears it.
        /// </summary>
        private static bool _isTransitioningFromLive;
        private Canvas _nonFrozenViewportCanvas;
		private Border _knob;
		private DataGridColumnHeadersPresenter _columnHeadersPresenter;
		private TimelineRuler _timelineRuler;
		private ThumbnailTooltip _timelineThumbnailTooltip;

		/// <summary>
		/// The current time that the investigation is set to, but without constraints applied.
		/// </summary>
		public DateTime CurrentTime
		{
			get { return (DateTime)GetValue(CurrentTimeProperty); }
			set { SetValue(CurrentTimeProperty, value); }
		}

        public ISyncPlaybackManager PlaybackManager
        {
            get { return (ISyncPlaybackManager)GetValue(PlaybackManagerProperty); }
            set { SetValue(PlaybackManagerProperty, value); }
        }

		public DateTimeRange Range
		{
			get { return (DateTimeRange)GetValue(RangeProperty); }
			set { SetValue(RangeProperty, value); }
		}

		public bool IsLive
		{
			get { return (bool)GetValue(IsLiveProperty); }
			set { SetValue(IsLiveProperty, value); }
		}

		public double KnobCenter
		{
			get { return (double)GetValue(KnobCenterProperty); }
			set { SetValue(KnobCenterProperty, value); }
		}

		public double NonFrozenColumnsViewportHorizontalOffset
		{
			get { return (double)GetValue(NonFrozenColumnsViewportHorizontalOffsetProperty); }
			set { SetValue(NonFrozenColumnsViewportHorizontalOffsetProperty, value); }
		}

		public InvestigationTabViewModel ViewModel
		{
			get { return DataContext as InvestigationTabViewModel; }
		}

		public TimelineRuler Ruler
		{
			get
			{
				// The lookup needs OnApplyTemplate to have set _columnHeadersPresenter. While no
				// ruler is found, the result stays null and the search runs again on the next
				// access.
				if (this._timelineRuler == null)
					this._timelineRuler = this._columnHeadersPresenter.FindVisualChildren<TimelineRuler>().FirstOrDefault();
				return this._timelineRuler;
			}
		}

		public Border Knob
		{
			get { return this._knob; }
		}

		private ThumbnailTooltip TimelineThumbnailTooltip
		{
			get
			{
				// Searches this viewer's whole visual tree and caches the first match; while none
				// is found, it searches again on each access.
				if (this._timelineThumbnailTooltip == null)
					this._timelineThumbnailTooltip = this.FindVisualChildren<ThumbnailTooltip>().FirstOrDefault();
				return this._timelineThumbnailTooltip;
			}
		}

		public TimelineScrollViewer()
		{
            this._exportHelper = new TimelineExportHelper(this);
			this._dragHelper = new TimelineDragHelper(this);
            this._liveHelper = new TimelineLiveHelper(this);
            this._zoomHelper = new TimelineZoomHelper(this);

            this.Loaded += this.TimelineScrollViewer_Loaded;
			this.Unloaded += this.TimelineScrollViewer_Unloaded;
		    this.DataContextChanged += TimelineScrollViewer_DataContextChanged;
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// A template part that is absent or of another type becomes null through the as cast,
			// and is passed on to the helpers as null.
			this._knob = this.GetTemplateChild("knob") as Border;
			this._nonFrozenViewportCanvas = this.GetTemplateChild("nonFrozenViewportCanvas") as Canvas;
			this._columnHeadersPresenter = this.GetTemplateChild("PART_ColumnHeadersPresenter") as DataGridColumnHeadersPresenter;
			ExportClipEditAdornerControl savedExportClipEditAdornerWidget = this.GetTemplateChild("exportClipSavedAdorner") as ExportClipEditAdornerControl;
			ExportClipEditAdornerControl exportClipEditAdornerControl = this.GetTemplateChild("exportClipEditAdorner") as ExportClipEditAdornerControl;

			this._exportHelper.Initialize(this._nonFrozenViewportCanvas, savedExportClipEditAdornerWidget, exportClipEditAdornerControl);
			this._dragHelper.Initialize(this._nonFrozenViewportCanvas);
            this._liveHelper.Initialize();
            this._zoomHelper.Initialize();
        }

	    public DateTime ViewportStartTime
		{
			// PixelToDateTime subtracts the same frozen offset it is given here, so the result is
			// the time at HorizontalOffset, the left edge of the scrolled non-frozen area.
			get { return this.PixelToDateTime(this.NonFrozenColumnsViewportHorizontalOffset); }
		}

		public DateTime ViewportEndTime
		{
			// Passing ViewportWidth gives HorizontalOffset plus ViewportWidth minus the frozen
			// offset, which is the time at the right edge of the viewport.
			get { return this.PixelToDateTime(this.ViewportWidth); }
		}

		public double NonFrozenViewportWidth
		{
			get { return this.ViewportWidth - this.NonFrozenColumnsViewportHorizontalOffset; }
		}

        private void TimelineScrollViewer_Loaded(object sender, RoutedEventArgs e)
		{
            // These handlers are added on each Loaded and removed on each Unloaded, so repeated
            // load cycles do not attach them twice.
            this.SizeChanged += TimelineScrollViewer_SizeChanged;
			this.ScrollChanged += this.TimelineScrollViewer_ScrollChanged;
            this._dragHelper.Loaded();

            // Ensure the layout has been fully rendered before sync'ing the knob, otherwise it sometimes uses a
            // NonFrozenViewportWidth of 0, which confuses the heck out of the knob value at times.
            Dispatcher.InvokeAsync( () => { this._dragHelper.SyncKnobToPosition(); }, System.Windows.Threading.DispatcherPriority.Background );
		}

		private void TimelineScrollViewer_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
		    Log.Debug($"{e.NewValue} {CurrentTime}");
		    // Before loading, nothing is done here, because the deferred sync queued in Loaded
		    // covers the first placement.
		    if (IsLoaded)
				this._dragHelper.SyncKnobToPosition();
		}

		private void TimelineScrollViewer_Unloaded(object sender, RoutedEventArgs e)
		{
            this._dragHelper.Unloaded();
            this.SizeChanged -= TimelineScrollViewer_SizeChanged;
            this.ScrollChanged -= this.TimelineScrollViewer_ScrollChanged;
		}

        private void TimelineScrollViewer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this._dragHelper.SyncKnobToPosition();
        }

        /// <summary>
        /// Recalculates the position of the knob whenever the scrollviewer's extent width changes for any reason.
        /// </summary>
        private void TimelineScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			// Plain scrolling leaves the extent unchanged and is ignored; only a change in content
			// width, such as a zoom, resyncs.
			if (e.ExtentWidthChange != 0)
				this._dragHelper.SyncKnobToPosition();
		}

		private static void CurrentTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var scroller = d as TimelineScrollViewer;
			scroller?._dragHelper.SyncKnobToPosition();
		}

		private static void RangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var scroller = d as TimelineScrollViewer;
			scroller?._dragHelper.SyncKnobToPosition();
		}

		private static void IsLiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Records whether the viewer was live before this change. On leaving live the flag is
			// true, so the next PlaceKnob keeps the knob at the live position once more and then
			// clears the flag.
			_isTransitioningFromLive = (bool)e.OldValue;
			var scroller = d as TimelineScrollViewer;
			scroller?._dragHelper.SyncKnobToPosition();
		}

        /// <summary>
        /// Converts a datetime to a pixel location in the unscrolled column headers presenter. In other words, this
        /// allows you to calculate the location to draw a line.
        /// </summary>
        public double DateTimeToPixel( DateTime dateTime )
		{
			// The result is measured from the start of the non-frozen content and ignores
			// scrolling. Example: an extent of 1100, a frozen offset of 100 and a one-hour range
			// give 1000 px per hour, so a time 15 minutes after Start maps to 250. Times before
			// Start give negative pixels.
			if (this.ExtentWidth == 0)
				return 0;

			// Compute the angle of the hypotenuse via the Ruler
			double pixelsPerTick = ( this.ExtentWidth - this.NonFrozenColumnsViewportHorizontalOffset ) / this.Range.Duration.Ticks;

            // Compute pixel position using above hypotenuse angle.
			TimeSpan diff = dateTime - this.Range.Start;
			double pixel = diff.Ticks * pixelsPerTick;

			return pixel;
		}

		/// <summary>
		/// Converts a pixel location within the timeline to a datetime between the Range start and end.
		/// </summary>
		public DateTime PixelToDateTime(double pixel)
		{
			// The pixel is relative to the viewport, so HorizontalOffset is added and the frozen
			// offset removed. Example: an extent of 1100, an offset of 100 and one hour give 3.6 s
			// per pixel; with HorizontalOffset 200 and pixel 350, posPixel is 450 and the result
			// is Start plus 27 minutes. The tick count is truncated toward zero.
			if (this.ExtentWidth == 0)
				return this.Range.Start;

			// Compute the angle of the hypotenuse via the Ruler
			double ticksPerPixel = this.Range.Duration.Ticks / (this.ExtentWidth - this.NonFrozenColumnsViewportHorizontalOffset);

			double posPixel = ((this.HorizontalOffset + pixel) - this.NonFrozenColumnsViewportHorizontalOffset);
			DateTime dt = this.Range.Start.AddTicks((long)(posPixel * ticksPerPixel));

			return dt;
		}

		internal void PlaceKnob()
		{
			// The knob centres on the canvas, e.g. 400 for an 800-wide canvas, or sits at 764 when
			// live or just leaving live with the default offset of 36.
			var knobCentre = this._nonFrozenViewportCanvas.ActualWidth / 2;
			if (this.IsLive || _isTransitioningFromLive) knobCentre = this._nonFrozenViewportCanvas.ActualWidth - KNOB_LIVE_POSITION_OFFSET;
			this.KnobCenter = knobCentre;
			_isTransitioningFromLive = false;
		}

        /// <summary>
        /// Scroll the timeline by handling the mouse's wheel event within the timeline
        /// area.
        /// </summary>
        protected override void OnMouseWheel(MouseWheelEventArgs e)
		{
			Log.Debug($"{e.Delta}");
			try
			{
				// Only a wheel over a ScrollBar gets default scrolling. If the lookup throws, the
				// exception is logged and the wheel falls through to zoom.
				if ((e.OriginalSource as DependencyObject).FindVisualParent<ScrollBar>() != null) //check vertical scrolling if mouse is within scroll area
				{
					base.OnMouseWheel(e);
					return;
				}
			}
			catch (Exception ex)
			{
				Log.DebugException(ex);
			}

			this.DoZoom(e);
		}

		public void DoZoom( MouseWheelEventArgs e = null, bool? zoomInOverride = null )
		{
			// Both arguments may be given: the wheel delta is queued with the helper first, and
			// then the override zooms at once. With neither argument, nothing happens.
			if ( e != null )
			    this._zoomHelper.OnMouseWheel( e );
			
			if ( zoomInOverride != null )
				this._zoomHelper.DoZoom( zoomInOverride );
		}

	    public ExportClipEditInfo ExportClipEdit
	    {
		    get => this._exportHelper.ExportClipEdit;
		    set => this._exportHelper.ExportClipEdit = value;
	    }
    }
}
