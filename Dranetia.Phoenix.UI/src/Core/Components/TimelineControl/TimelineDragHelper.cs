/*
 * Turns mouse gestures on the timeline ruler into scrolling and playback seeks for a
 * TimelineScrollViewer. Handlers attached to the ruler in Loaded track a press and decide whether
 * it becomes a drag (scrubbing) or a click. While dragging they scroll the viewer, and through a
 * 250 ms debouncer they seek playback to the time under the knob. When a drag pushes past either
 * scroll edge, a 50 ms timer keeps scrolling that way until the flags are cleared. Seeks may also
 * recenter the playback range when the new position falls near either end of it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Tab.Investigation;

namespace Dranetia.Phoenix.UI.Core.Components.TimelineControl
{
    public class TimelineDragHelper
    {
        /// <summary>
        /// Holding the button this long without moving starts scrubbing anyway.
        /// </summary>
        private static readonly TimeSpan DRAG_START_THRESHOLD = TimeSpan.FromMilliseconds(500);
        /// <summary>
        /// Horizontal movement in pixels that must be exceeded before a press counts as a drag.
        /// </summary>
        private static readonly double DRAG_MOVE_THRESHOLD = 3;
        /// <summary>
        /// Debounce delay for seeks issued while dragging.
        /// </summary>
        private static readonly TimeSpan DRAG_DELAY = TimeSpan.FromMilliseconds(250);
        /// <summary>
        /// Pixels scrolled per auto-scroll tick; at the 50 ms interval set in the constructor this
        /// is 200 pixels per second.
        /// </summary>
        private static readonly double SCROLL_PIXELS_PER_TICK = 10;

        private readonly TimelineScrollViewer _timelineScrollViewer;
        private readonly DispatcherTimer _autoScrollTimer;
        private readonly ActionDelayer _dragDelayer;
        private DateTime _dragStartTime = DateTime.Now;
        private Point? _dragStart;
        private Point? _dragStartRelativeToScroller;
        private double _dragStartOffset;
        private bool _scrollRight;
        private bool _scrollLeft;
        private bool _elementMouseButtonDown;
        private bool _hasBeenDragged;
        private Canvas _nonFrozenViewportCanvas;
        /// <summary>
        /// Set while the playback range is being replaced, so UpdateRangeIfNecessary returns early
        /// if it is entered again during that assignment.
        /// </summary>
        private bool _updatingRange;
        private double _autoScrollLastOffset = -1;

        public TimelineDragHelper(TimelineScrollViewer timelineScrollViewer)
        {
            _timelineScrollViewer = timelineScrollViewer;
            _dragDelayer = new ActionDelayer(DRAG_DELAY, true, true);
            _autoScrollTimer = new DispatcherTimer();
            _autoScrollTimer.Interval = new TimeSpan(0, 0, 0, 0, 50);
            _autoScrollTimer.Tick += AutoScrollTimer_Tick;

            _autoScrollLastOffset = _timelineScrollViewer.HorizontalOffset;
        }

        public void Initialize(Canvas nonFrozenViewportCanvas)
        {
            _nonFrozenViewportCanvas = nonFrozenViewportCanvas;
        }

        public void Loaded()
        {
            // Subscription is queued at Input priority, so Ruler is read after the dispatcher's
            // current work. If it is still null, no handlers are attached and only a warning is
            // logged.
            _timelineScrollViewer.Dispatcher.InvokeAsync(() =>
            {
                var r = Ruler;
                if (r == null)
                {
                    Log.Warn($"null Ruler");
                    return;
                }

                r.MouseLeftButtonDown += Timeline_MouseLeftButtonDown;
                r.MouseUp += Timeline_MouseUp;
                r.MouseMove += Timeline_MouseMove;
            }, DispatcherPriority.Input);
        }

        public void Unloaded()
        {
            // Removes the same three handlers Loaded adds; a null Ruler here also just logs a
            // warning.
            var r = Ruler;
            if (r == null)
            {
                Log.Warn($"null Ruler");
                return;
            }

            r.MouseLeftButtonDown -= Timeline_MouseLeftButtonDown;
            r.MouseUp -= Timeline_MouseUp;
            r.MouseMove -= Timeline_MouseMove;
        }

        private TimelineRuler Ruler => _timelineScrollViewer.Ruler;
        private InvestigationTabViewModel ViewModel => _timelineScrollViewer.ViewModel;
        /// <summary>
        /// Setting either flag immediately starts or stops the auto-scroll timer through
        /// HandleScrollTimer.
        /// </summary>
        public bool ScrollLeft
        {
            get => _scrollLeft;
            set
            {
                _scrollLeft = value;
                HandleScrollTimer();
            }
        }
        public bool ScrollRight
        {
            get => _scrollRight;
            set
            {
                _scrollRight = value;
                HandleScrollTimer();
            }
        }

        #region Event Handlers

        /// <summary>
        /// Records the press point in both ruler and scroll viewer coordinates, plus the current
        /// scroll offset; HandleDrag measures all later movement against these. Capturing the mouse
        /// keeps MouseMove and MouseUp arriving at the ruler when the pointer leaves it.
        /// </summary>
        private void Timeline_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _hasBeenDragged = false;
            _dragStartTime = DateTime.Now;
            _elementMouseButtonDown = true;
            var element = (UIElement)sender;
            _dragStart = e.GetPosition(element);
            _dragStartRelativeToScroller = element.TranslatePoint(_dragStart.Value, _timelineScrollViewer);
            _dragStartOffset = _timelineScrollViewer.HorizontalOffset;
            element.CaptureMouse();
            CursorHelper.OverrideCursor(CursorHelper.GrabberClickCursor);
            e.Handled = true;
        }

        private void Timeline_MouseMove(object sender, MouseEventArgs e)
        {
            // Scrubbing starts once the pointer has moved more than DRAG_MOVE_THRESHOLD pixels
            // horizontally from the press point, or once DRAG_START_THRESHOLD has passed since the
            // press. _hasBeenDragged only goes from false to true until the button is released.
            if (_elementMouseButtonDown && (e.LeftButton == MouseButtonState.Pressed))
            {
                var element = (UIElement)sender;
                var currentMousePosition = e.GetPosition(element);
                bool isMoving = Math.Abs(currentMousePosition.X - _dragStart.Value.X) > DRAG_MOVE_THRESHOLD;
                _hasBeenDragged |= isMoving;

                if (!ViewModel.IsTimelineScrubbing)
                {
                    if ((isMoving) ||
                        _dragStartTime.HasDurationElapsed(DRAG_START_THRESHOLD))
                    {
                        ViewModel.IsTimelineScrubbing = true;
                    }
                }

                if (ViewModel.IsTimelineScrubbing)
                {
                    HandleDrag(currentMousePosition, e);
                }
            }
        }

        private void Timeline_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _elementMouseButtonDown = false;
            var element = (UIElement)sender;
            CursorHelper.OverrideCursor(null);
            element.ReleaseMouseCapture();
            _dragStart = null;
            _dragStartRelativeToScroller = null;

            // A release after real movement seeks, through the debouncer, to the time under the
            // knob; a release without movement is treated as a click at that point.
            // IsTimelineScrubbing is cleared only after this, so a click after a long hold, when
            // scrubbing had already started, still seeks but skips the range update.
            if (_hasBeenDragged)
            {
                _dragDelayer.Execute(() => SyncPositionToKnob());
            }
            else
            {
                TimelineRulerClick(sender, e);
            }

            ViewModel.IsTimelineScrubbing = false;

            // Clearing both flags stops the auto-scroll timer.
            ScrollLeft = false;
            ScrollRight = false;
            _hasBeenDragged = false;
        }

        /// <summary>
        /// Moves the view opposite to the mouse, measured from the press. With a start offset of
        /// 400 and the pointer now 50 pixels left of the press point, mouseDistanceX is 50 and the
        /// desired offset is 450, so the content moves along with the pointer. Movements of under
        /// three pixels from the press are ignored.
        /// </summary>
        private void HandleDrag(Point mousePosition, MouseEventArgs e)
        {
            var overScrollLeft = false;
            var overScrollRight = false;
            var relativeMousePosition = Ruler.TranslatePoint(mousePosition, _timelineScrollViewer);
            var mouseDistanceX = _dragStartRelativeToScroller.Value.X - relativeMousePosition.X;
            var desiredScrollOffset = _dragStartOffset + mouseDistanceX;

            if (Math.Abs(mouseDistanceX) < DRAG_MOVE_THRESHOLD)
            {
                return;
            }

            //  if desired scroll offset is < 0 sync our scroll position back to DragScrollStart as we've reached the max scroll left
            //  and set checks to scroll left = true so that we start to scroll left via a timer
            if (desiredScrollOffset < 0)
            {
                desiredScrollOffset = 0;
                overScrollLeft = true;
            }

            //  if desired scroll offset > scroll extents width sync our scroll position back to DragScrollStart as we've reached the max scroll right
            //  and set checks to scroll right = true so that we start to scroll right via a timer
            if (desiredScrollOffset > _timelineScrollViewer.ScrollableWidth)
            {
                desiredScrollOffset = _timelineScrollViewer.ScrollableWidth;
                overScrollRight = true;
            }

            //  clamping max future time to "NOW"
            var actualKnobLocation = desiredScrollOffset + _timelineScrollViewer.KnobCenter;
            // The knob sits KnobCenter pixels into the viewport. The offset is therefore capped
            // where the knob would reach the pixel for the current UTC time, which keeps the knob
            // from landing on a future time.
            var desiredTimeKnob = _timelineScrollViewer.DateTimeToPixel(DateTime.UtcNow);
            if (actualKnobLocation > desiredTimeKnob)
            {
                desiredScrollOffset = desiredTimeKnob - _timelineScrollViewer.KnobCenter;
            }

            //  update our scroll offset to match
            Scroll(desiredScrollOffset);

            //  update our playback time to match, delayed by 250 msec
            _dragDelayer.Execute(() => SyncPositionToKnob());

            // Assigning the flags after scrolling starts the auto-scroll timer while the drag is
            // held past an edge, and stops it as soon as the desired offset is back within range.
            ScrollLeft = overScrollLeft;
            ScrollRight = overScrollRight;
        }
        /// <summary>
        /// Scrolls so the knob is over the viewer's CurrentTime. For example, a time at pixel 1200
        /// with KnobCenter 300 gives offset 900, clamped to the range 0 through ScrollableWidth.
        /// Without force it does nothing while a drag or auto-scroll is in progress, so it does not
        /// move the view under an active drag; it also does nothing before the viewer is loaded.
        /// </summary>
        internal void SyncKnobToPosition(bool force = false)
        {
            if (!_timelineScrollViewer.IsLoaded)
            {
                return;
            }
            if (!force)
            {
                if (_hasBeenDragged ||
                    ScrollLeft ||
                    ScrollRight)
                {
                    return;
                }
            }

            var knobLocation = _timelineScrollViewer.DateTimeToPixel(_timelineScrollViewer.CurrentTime);
            _timelineScrollViewer.CurrentTime.ToLocalTime();
            _timelineScrollViewer.PlaceKnob();
            var newOffset = knobLocation - _timelineScrollViewer.KnobCenter;
            newOffset = Math.Max(newOffset, 0);
            newOffset = Math.Min(newOffset, _timelineScrollViewer.ScrollableWidth);
            Scroll(newOffset);
        }
        /// <summary>
        /// The knob's content coordinate is its fixed position in the viewport plus the non-frozen
        /// columns' horizontal offset. That pixel is converted to a time, playback seeks there, and
        /// the range may then be recentered.
        /// </summary>
        internal void SyncPositionToKnob()
        {
            var knobOffset = _timelineScrollViewer.KnobCenter + _timelineScrollViewer.NonFrozenColumnsViewportHorizontalOffset;
            var position = _timelineScrollViewer.PixelToDateTime(knobOffset);
            Log.Debug($"knobCenter = {_timelineScrollViewer.KnobCenter} position = {position.ToLocalTime()}");
            _timelineScrollViewer.PlaybackManager.Seek(position, true);
            UpdateRangeIfNecessary(position);
        }
        /// <summary>
        /// Only left-button releases seek; the click's X position within the scroll viewer is
        /// converted to a time directly.
        /// </summary>
        private void TimelineRulerClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            var clickedPoint = e.GetPosition(_timelineScrollViewer);
            var position = _timelineScrollViewer.PixelToDateTime(clickedPoint.X);
            Log.Debug($"{clickedPoint} -> {position}");
            _timelineScrollViewer.PlaybackManager.Seek(position, true);

            UpdateRangeIfNecessary(position);
        }

        /// <summary>
        /// Recenters the playback range when a new position lies in its outer quarters. peek is a
        /// quarter of the range duration: for a 4 hour range from 10:00 to 14:00 the limits are
        /// 11:00 and 13:00, and a position of 13:30 yields a new range of 11:30 to 15:30, keeping
        /// the 4 hour duration. A default DateTime (zero ticks), an active scrub or a re-entrant
        /// call leave the range untouched.
        /// </summary>
        private void UpdateRangeIfNecessary(DateTime newPosition)
        {
            if (_updatingRange ||
                (newPosition.Ticks == 0) ||
                ViewModel.IsTimelineScrubbing)
            {
                return;
            }
            var peek = TimeSpan.FromTicks((long)(_timelineScrollViewer.Range.Duration.Ticks / 4.0));
            var lowerLimit = _timelineScrollViewer.Range.Start.Add(peek);
            var upperLimit = _timelineScrollViewer.Range.End.Subtract(peek);
            if ((newPosition <= lowerLimit) || (newPosition >= upperLimit))
            {
                _updatingRange = true;
                var spread = (long)(peek.Ticks * 2.0);
                var newRange = new DateTimeRange(newPosition.AddTicks(-spread), newPosition.AddTicks(spread));
                Log.Debug($"{_timelineScrollViewer.Range} -> {newRange}");
                _timelineScrollViewer.PlaybackManager.Range = newRange;
                _updatingRange = false;
            }
        }
        #endregion

        #region Auto Scroll

        private void StartTimer()
        {
            _autoScrollTimer.Start();
        }

        public void StopTimer()
        {
            _autoScrollTimer.Stop();
        }

        /// <summary>
        /// Calls Start only when the timer is not already running, and stops the timer when neither
        /// flag is set.
        /// </summary>
        private void HandleScrollTimer()
        {
            if (ScrollLeft ||
                ScrollRight)
            {
                if (!_autoScrollTimer.IsEnabled)
                {
                    StartTimer();
                }
            }
            else
            {
                StopTimer();
            }
        }

        /// <summary>
        /// Each tick moves 10 pixels toward the flagged side and does nothing once the offset is
        /// exactly 0 or exactly ScrollableWidth. Unlike HandleDrag, it does not queue a playback
        /// seek.
        /// </summary>
        private void AutoScrollTimer_Tick(object sender, EventArgs e)
        {
            if (!ScrollRight &&
                !ScrollLeft)
            {
                return;
            }
            if ((ScrollRight) &&
                (_timelineScrollViewer.HorizontalOffset == _timelineScrollViewer.ScrollableWidth))
            {
                return;
            }
            if ((ScrollLeft) &&
                (_timelineScrollViewer.HorizontalOffset == 0))
            {
                return;
            }

            var newOffset = _timelineScrollViewer.HorizontalOffset + (ScrollRight ? SCROLL_PIXELS_PER_TICK : -SCROLL_PIXELS_PER_TICK);
            double scrollOffset = Scroll(newOffset);

            if (_autoScrollLastOffset != newOffset)
            {
                Log.Debug($"{_autoScrollLastOffset} != {newOffset}");
                _autoScrollLastOffset = scrollOffset;
            }
        }

        /// <summary>
        /// Requests a horizontal offset and returns the value requested. An offset above
        /// ScrollableWidth is replaced by ScrollableWidth minus one, so with ScrollableWidth 1000 a
        /// request of 1010 scrolls to 999; values below zero are passed on unchanged.
        /// </summary>
        internal double Scroll(double offset)
        {
            if (offset > _timelineScrollViewer.ScrollableWidth)
            {
                offset = _timelineScrollViewer.ScrollableWidth - 1;
            }
            _timelineScrollViewer.ScrollToHorizontalOffset(offset);
            return offset;
        }
        #endregion
    }
}
