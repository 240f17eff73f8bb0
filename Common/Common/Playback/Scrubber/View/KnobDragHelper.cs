using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Dranetia.Phoenix.Common.Playback.Scrubber.View
{
    /// <summary>
    /// Lets the user drag a scrubber's knob along its timeline.
    /// </summary>
    public class KnobDragHelper
    {
        protected readonly PlaybackScrubberBase _scrubber;
        private readonly FrameworkElement _knob;

        public KnobDragHelper(PlaybackScrubberBase scrubber, FrameworkElement knob)
        {
            _scrubber = scrubber;
            _knob = knob;
            _knob.MouseLeftButtonDown += Knob_MouseLeftButtonDown;
            _knob.MouseMove += Knob_MouseMove;
            _knob.MouseLeftButtonUp += Knob_MouseLeftButtonUp;
        }

        public bool IsDragging { get; protected set; }

        /// <summary>
        /// Puts the knob at the left given (in view pixels, minus the radius) and asks playback to move there.
        /// </summary>
        public virtual void UpdateKnobLeft(double left, double top = double.NaN)
        {
            Canvas.SetLeft(_knob, left);
            if (!double.IsNaN(top))
            {
                Canvas.SetTop(_knob, top);
            }
            _scrubber.PushSeekPosition();
        }

        /// <summary>
        /// Scrolls the scrubber's track to the offset given.
        /// </summary>
        public virtual void Scroll(double offset)
        {
            _scrubber.Scroller.ScrollToHorizontalOffset(offset);
        }

        private void Knob_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsDragging = _knob.CaptureMouse();
            e.Handled = true;
        }

        private void Knob_MouseMove(object sender, MouseEventArgs e)
        {
            if (IsDragging)
            {
                _scrubber.ViewModel?.DragTo(_scrubber.PixelToDateTime(e.GetPosition(_scrubber.KnobCanvas).X));
            }
        }

        private void Knob_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (IsDragging)
            {
                IsDragging = false;
                _knob.ReleaseMouseCapture();
                _scrubber.ViewModel?.EndDrag();
                e.Handled = true;
            }
        }
    }
}
