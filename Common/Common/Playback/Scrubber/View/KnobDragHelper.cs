using System.Windows;
using System.Windows.Input;

namespace Dranetia.Phoenix.Common.Playback.Scrubber.View
{
    /// <summary>
    /// Lets the user drag a scrubber's knob along its timeline.
    /// </summary>
    public class KnobDragHelper
    {
        private readonly PlaybackScrubberBase _scrubber;
        private readonly FrameworkElement _knob;

        public KnobDragHelper(PlaybackScrubberBase scrubber, FrameworkElement knob)
        {
            _scrubber = scrubber;
            _knob = knob;
            _knob.MouseLeftButtonDown += Knob_MouseLeftButtonDown;
            _knob.MouseMove += Knob_MouseMove;
            _knob.MouseLeftButtonUp += Knob_MouseLeftButtonUp;
        }

        public bool IsDragging { get; private set; }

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
