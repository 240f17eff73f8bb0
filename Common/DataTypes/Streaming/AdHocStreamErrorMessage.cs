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

        public StreamError StreamError { get; }

        public string Message { get; }
    }
}
