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
    }
}
