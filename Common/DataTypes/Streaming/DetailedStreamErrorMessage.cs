using NodaTime;

namespace Dranetia.Phoenix.DataTypes.Streaming
{
    /// <summary>
    /// A stream error that also tells the media time that was asked for when it happened (the Unix
    /// epoch when the request had no time).
    /// </summary>
    public class DetailedStreamErrorMessage : BasicStreamErrorMessage
    {
        public DetailedStreamErrorMessage(StreamError streamError, VideoInfo info, bool isRecoverable, Instant requestTimestamp, string message = null)
            : base(streamError, info, isRecoverable, message)
        {
            RequestTimestamp = requestTimestamp;
        }

        public Instant RequestTimestamp { get; }
    }
}
