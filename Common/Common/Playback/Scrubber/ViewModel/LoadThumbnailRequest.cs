using System;
using System.Windows.Media.Imaging;

namespace Dranetia.Phoenix.Common.Playback.Scrubber.ViewModel
{
    /// <summary>
    /// A request for the thumbnail of the video at a time, of the given width; filled in when it is retrieved.
    /// </summary>
    public class LoadThumbnailRequest
    {
        public LoadThumbnailRequest(DateTime timestamp, int width)
        {
            Timestamp = timestamp;
            Width = width;
        }

        public DateTime Timestamp { get; }

        public int Width { get; }

        public BitmapSource ThumbnailRetrieved { get; set; }

        public bool FromCache { get; set; }
    }
}
