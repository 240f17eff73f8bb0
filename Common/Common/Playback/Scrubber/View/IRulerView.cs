using System;

namespace Dranetia.Phoenix.Common.Playback.Scrubber.View
{
    /// <summary>
    /// A timeline that maps its pixels to times.
    /// </summary>
    public interface IRulerView
    {
        DateTime PixelToDateTime(double pixel);

        double DateTimeToPixel(DateTime time);
    }
}
