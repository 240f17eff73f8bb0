using Dranetia.Phoenix.Interfaces.Streaming;

namespace Dranetia.Phoenix.DataTypes.Streaming
{
    /// <summary>
    /// The message of a stream that has no error.
    /// </summary>
    public sealed class NoErrorStreamMessage : IStreamErrorMessage
    {
        public static readonly NoErrorStreamMessage Instance = new NoErrorStreamMessage();

        private NoErrorStreamMessage()
        {
        }

        public StreamError StreamError => StreamError.None;

        public string Message => string.Empty;

        public bool IsRecoverable => false;
    }
}
