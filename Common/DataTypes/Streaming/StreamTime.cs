using NodaTime;

namespace Dranetia.Phoenix.DataTypes.Streaming
{
    /// <summary>
    /// The media time of the frame a stream has reached.
    /// </summary>
    public class StreamTime
    {
        public StreamTime(Instant time)
        {
            Time = time;
        }

        public Instant Time { get; }
    }
}
