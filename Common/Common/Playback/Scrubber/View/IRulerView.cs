using System;
using System.Windows.Controls;

namespace Dranetia.Phoenix.Common.Playback.Scrubber.View
{
    /// <summary>
    /// A timeline that maps its pixels to times.
    /// </summary>
    public interface IRulerView
    {
        DateTime PixelToDateTime(double pixel);

        double DateTimeToPixel(DateTime time);

        /// <summary>
        /// The canvas the ruler's ticks are drawn on.
        /// </summary>
        Canvas RulerCanvas { get; }
    }
}
