namespace Dranetia.Phoenix.UI.Tucson.Core.Messages
{
    /// <summary>
    /// Tells a video's receiver that the stream now carries less than video.
    /// </summary>
    public class VideoDegradedMessage
    {
        public VideoDegradedMessage(VideoQuality currentVideoQuality)
        {
            CurrentVideoQuality = currentVideoQuality;
        }

        public VideoQuality CurrentVideoQuality { get; }

        /// <summary>
        /// What the stream carries: video, only audio, or no signal.
        /// </summary>
        public enum VideoQuality
        {
            Video,
            Audio,
            NoSignal
        }
    }
}
