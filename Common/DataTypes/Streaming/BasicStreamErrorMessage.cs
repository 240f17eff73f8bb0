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

        public string Message { get; }
    }
}
