using Dranetia.Phoenix.Interfaces.Streaming;

namespace Dranetia.Phoenix.DataTypes.Streaming
{
    /// <summary>
    /// A stream message made on the spot from an error code.
    /// </summary>
    public class AdHocStreamErrorMessage : IStreamErrorMessage
    {
        public AdHocStreamErrorMessage(StreamError streamError, string message = null)
        {
            StreamError = streamError;
            Message = message ?? streamError.ToString();
        }

        /// <summary>
        /// An error the cell found itself, in live (true) or recorded video; such errors are not
        /// recovered by reconnecting.
        /// </summary>
        public AdHocStreamErrorMessage(StreamError streamError, bool isLive)
            : this(streamError)
        {
            IsLive = isLive;
        }

        public bool? IsLive { get; }

        public bool IsRecoverable => false;

        public StreamError StreamError { get; }

        public string Message { get; }
    }
}
