namespace Dranetia.Phoenix.DataTypes.Streaming
{
    /// <summary>
    /// How a stream is reached.
    /// </summary>
    public enum ProtocolType
    {
        Rtsp,
        File,
        Export
    }
}
