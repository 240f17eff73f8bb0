using System.Windows;
using NodaTime;

namespace Dranetia.Phoenix.UI.Tucson.Core
{
    /// <summary>
    /// What the decoder reports of a video: its last frame's time, frame rate and resolution.
    /// </summary>
    public class VideoDetail
    {
        public VideoDetail(Instant lastFrameTime, float frameRate, Size resolution)
        {
            LastFrameTime = lastFrameTime;
            FrameRate = frameRate;
            Resolution = resolution;
        }

        public Instant LastFrameTime { get; }

        public float FrameRate { get; }

        public Size Resolution { get; }

        /// <summary>
        /// Where the stream comes from; null when not known.
        /// </summary>
        public System.Uri Url { get; set; }

        public Transport Transport { get; set; }

        /// <summary>
        /// The client's ports the stream arrives on (0 when not known).
        /// </summary>
        public int ClientPortMin { get; set; }

        public int ClientPortMax { get; set; }

        public Dranetia.Phoenix.DataTypes.Video.VideoEncoding Encoding { get; set; }

        public string EncodingProfile { get; set; }
    }
}
