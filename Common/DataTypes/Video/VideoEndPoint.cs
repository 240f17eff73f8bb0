namespace Dranetia.Phoenix.DataTypes.Video
{
    /// <summary>
    /// Where a video is fetched from.
    /// </summary>
    public class VideoEndPoint
    {
        public VideoEndPoint(string uri)
        {
            Uri = uri;
        }

        public string Uri { get; }
    }
}
