using System;

namespace Dranetia.Phoenix.Common.Playback.Scrubber.View
{
    /// <summary>
    /// A tick of a timeline ruler and its label.
    /// </summary>
    public class RulerTickModel
    {
        public RulerTickModel(DateTime utcDateTime, double pixel)
        {
            UtcDateTime = utcDateTime;
            Pixel = pixel;
        }

        public DateTime UtcDateTime { get; }

        public double Pixel { get; }

        public string Text { get; set; }
    }
}
