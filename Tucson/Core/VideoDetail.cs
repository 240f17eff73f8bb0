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
    }
}
