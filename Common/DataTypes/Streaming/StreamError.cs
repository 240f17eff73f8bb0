namespace Dranetia.Phoenix.DataTypes.Streaming
{
    /// <summary>
    /// Why a stream failed or degraded.
    /// </summary>
    public enum StreamError
    {
        None,
        InvalidFile,
        ConnectionLost,
        DecodeError,
        Unsupported
    }
}
