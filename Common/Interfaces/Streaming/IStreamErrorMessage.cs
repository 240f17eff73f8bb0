using Dranetia.Phoenix.DataTypes.Streaming;

namespace Dranetia.Phoenix.Interfaces.Streaming
{
    /// <summary>
    /// A stream error or warning as a cell shows it.
    /// </summary>
    public interface IStreamErrorMessage
    {
        StreamError StreamError { get; }

        string Message { get; }

        /// <summary>
        /// Whether the cell may try to recover the stream (reconnect) after this error.
        /// </summary>
        bool IsRecoverable { get; }
    }
}
