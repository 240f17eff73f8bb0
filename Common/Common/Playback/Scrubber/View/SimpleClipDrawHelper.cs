using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Dranetia.Phoenix.Common.Extensions;

namespace Dranetia.Phoenix.Common.Playback.Scrubber.View
{
    /// <summary>
    /// Draws spans of time (the clips) as bars on a scrubber's track.
    /// </summary>
    public class SimpleClipDrawHelper
    {
        private readonly PlaybackScrubberBase _scrubber;
        private readonly Brush _brush;
        private readonly double _height;

        public SimpleClipDrawHelper(PlaybackScrubberBase scrubber, Color color, double height)
        {
            _scrubber = scrubber;
            _brush = new SolidColorBrush(color);
            // Frozen so the one brush can be shared by every bar and used from any thread.
            _brush.Freeze();
            _height = height;
        }

        public void DrawClips(IEnumerable<DateTimeRange> ranges)
        {
            Canvas canvas = _scrubber.ClipCanvas;
            // Every call redraws all the clips from scratch.
            canvas.Children.Clear();
            foreach (DateTimeRange range in ranges)
            {
                double left = _scrubber.DateTimeToPixel(range.Start);
                double right = _scrubber.DateTimeToPixel(range.End);
                // At least 1 px, so a clip shorter than a pixel stays visible. A range that ends
                // before it starts also gets 1 px.
                var bar = new Rectangle { Width = System.Math.Max(1, right - left), Height = _height, Fill = _brush };
                Canvas.SetLeft(bar, left);
                canvas.Children.Add(bar);
            }
        }
    }
}
