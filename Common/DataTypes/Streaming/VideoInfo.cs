namespace Dranetia.Phoenix.DataTypes.Streaming
{
    /// <summary>
    /// Identifies the video a stream message is about.
    /// </summary>
    public class VideoInfo
    {
        public VideoInfo(int videoId, string uri)
        {
            VideoId = videoId;
            Uri = uri;
        }

        public int VideoId { get; }

        public string Uri { get; }
    }
}
