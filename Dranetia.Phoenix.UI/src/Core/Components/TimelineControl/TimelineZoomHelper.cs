/*
 * Turns wheel deltas, or explicit zoom-in and zoom-out requests, into a new time range that keeps
 * CurrentTime under the knob. That range and its length in minutes are then written to the
 * playback manager. Wheel deltas add up until DoZoom runs, which uses the total and resets it to
 * zero.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;

namespace Dranetia.Phoenix.UI.Core.Components.TimelineControl
{
	public class TimelineZoomHelper
	{
		private readonly TimelineScrollViewer _timelineScrollViewer;
        private readonly ActionDelayer _zoomDelayer = new ActionDelayer(TimeSpan.FromMilliseconds(25), true, true);
        private double _aggregatedZoomDelta;

        private static readonly double ZOOM_COEFFICIENT  = 0.07;
        private static readonly double ZOOM_STEP = 50;

        public TimelineZoomHelper( TimelineScrollViewer timelineScrollViewer)
        {
            this._timelineScrollViewer = timelineScrollViewer;
		}

        internal void Initialize()
        {
        }

        internal void OnMouseWheel( MouseWheelEventArgs e )
        {
            this._aggregatedZoomDelta += e.Delta;
            // The call goes through an ActionDelayer set to 25 ms instead of zooming directly,
            // while the delta itself has already been added to the running total.
            this._zoomDelayer.Execute(() => DoZoom());

            e.Handled = true;
        }

        public void DoZoom( bool? zoomInOverride = null )
        {
            double zoomDelta = this._aggregatedZoomDelta;
			if ( zoomInOverride != null )
            {
                // An override replaces the summed wheel delta with a fixed step of 50. The sum is
                // still reset below, so any pending wheel movement is discarded.
                zoomDelta = zoomInOverride.Value ? ZOOM_STEP : -ZOOM_STEP;
            }

			if ( zoomDelta == 0 )
				return;

            this._aggregatedZoomDelta = 0;
            // One wheel notch of +120 gives (100 − 8.4) / 100 = 0.916, so 60 minutes becomes about
            // 55. A step of ±50 gives 0.965 or 1.035. A total of 1429 or more makes the factor
            // zero or negative.
            var modifier = ( 100 - zoomDelta * ZOOM_COEFFICIENT ) / 100.0;   // scroll up => zoom in. zoom out otherwise.
            var scopeBefore = this._timelineScrollViewer.Range.Duration;
            var scopeAfter = TimeSpan.FromTicks( (long)( scopeBefore.Ticks * modifier ) );

		    // The timeline control has min/max limits set for duration. Ensure those are respected here.
		    try
			{
				var parent = this._timelineScrollViewer.FindVisualParent<TimelineControl>();
				if (parent != null)
				{
                    scopeAfter = scopeAfter.Max(parent.MinDuration);
                    scopeAfter = scopeAfter.Min(parent.MaxDuration);
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }

            var rulerActualWidth = this._timelineScrollViewer.Ruler.ActualWidth;
            var ticksPerPixel = scopeAfter.Ticks / rulerActualWidth;
            var absoluteKnobCenter = this._timelineScrollViewer.KnobCenter + this._timelineScrollViewer.HorizontalOffset;
            var widthAfterKnob = rulerActualWidth - absoluteKnobCenter;

            // The knob's absolute pixel keeps CurrentTime. Example: a ruler of 1000 px and 50
            // minutes give 3 s per pixel; with the knob at 400 and no scroll, the range runs from
            // 20 minutes before CurrentTime to 30 minutes after it.
            var start = this._timelineScrollViewer.CurrentTime.AddTicks( (long)( absoluteKnobCenter * -ticksPerPixel ) );
            var end = this._timelineScrollViewer.CurrentTime.AddTicks( (long)( widthAfterKnob * ticksPerPixel ) );

            var range = new DateTimeRange( start, end );

            this._timelineScrollViewer.PlaybackManager.Range = range;
            this._timelineScrollViewer.PlaybackManager.PlaybackScopeInMinutes = scopeAfter.TotalMinutes;
        }
    }
}
