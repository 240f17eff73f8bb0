using System.Windows;
using System.Windows.Input;

namespace Dranetia.Phoenix.Common.Playback.Scrubber.View
{
    /// <summary>
    /// Lets the user drag the scrubber's track itself: the track scrolls under the knob, and playback moves to the
    /// time under the knob when the drag ends. Dragging the knob works as in <see cref="KnobDragHelper"/>.
    /// </summary>
    public class RulerDragHelper : KnobDragHelper
    {
        private readonly FrameworkElement _ruler;
        private Point _dragStart;
        private double _dragStartOffset;
        private bool _isRulerDown;

        public RulerDragHelper(PlaybackScrubberBase scrubber, FrameworkElement ruler)
            : base(scrubber, scrubber.Knob)
        {
            _ruler = ruler;
            _ruler.PreviewMouseLeftButtonDown += Ruler_MouseLeftButtonDown;
            _ruler.PreviewMouseMove += Ruler_MouseMove;
            _ruler.PreviewMouseLeftButtonUp += Ruler_MouseLeftButtonUp;
        }

        private void Ruler_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _isRulerDown = true;
            _dragStart = e.GetPosition(_scrubber);
            _dragStartOffset = _scrubber.Scroller.HorizontalOffset;
        }

        private void Ruler_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_isRulerDown || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            double delta = e.GetPosition(_scrubber).X - _dragStart.X;
            if (!IsDragging && System.Math.Abs(delta) < SystemParameters.MinimumHorizontalDragDistance)
            {
                return;
            }
            if (!IsDragging)
            {
                IsDragging = _ruler.CaptureMouse();
                if (_scrubber.ViewModel != null)
                {
                    _scrubber.ViewModel.IsDragging = true;
                }
            }
            Scroll(_dragStartOffset - delta);
        }

        private void Ruler_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _isRulerDown = false;
            if (IsDragging)
            {
                _ruler.ReleaseMouseCapture();
                if (_scrubber.ViewModel != null)
                {
                    _scrubber.ViewModel.IsDragging = false;
                }
                _scrubber.PushSeekPosition();
                // Cleared after the click handlers of this button release have run, so they see the drag.
                _scrubber.Dispatcher.BeginInvoke(new System.Action(() => IsDragging = false));
            }
        }
    }
}
