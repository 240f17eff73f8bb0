using Functional.Option;
using Dranetia.Phoenix.Interfaces.Streaming;

namespace Dranetia.Phoenix.DataTypes.Streaming
{
    /// <summary>
    /// An error reported by the decoder for a video, and whether playback may recover from it.
    /// </summary>
    public class BasicStreamErrorMessage : IStreamErrorMessage
    {
        public BasicStreamErrorMessage(StreamError streamError, VideoInfo info, bool isRecoverable, string message = null)
        {
            StreamError = streamError;
            Info = info;
            IsRecoverable = isRecoverable;
            Message = message ?? streamError.ToString();
        }

        public StreamError StreamError { get; }

        public VideoInfo Info { get; }

        public bool IsRecoverable { get; }

        /// <summary>
        /// Whether the failed stream was live; None when the decoder could not tell.
        /// </summary>
        public Option<bool> IsLive { get; set; }

        /// <summary>
        /// The decoder's id of the failed stream.
        /// </summary>
        public string StreamId { get; set; }

        public string Message { get; }
    }
}
