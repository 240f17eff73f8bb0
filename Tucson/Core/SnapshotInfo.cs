using NodaTime;

namespace Dranetia.Phoenix.UI.Tucson.Core
{
    /// <summary>
    /// An image file taken of a video, and the video time it shows.
    /// </summary>
    public class SnapshotInfo
    {
        public SnapshotInfo(string path, Instant time)
        {
            Path = path;
            Time = time;
        }

        public string Path { get; }

        public Instant Time { get; }
    }
}
