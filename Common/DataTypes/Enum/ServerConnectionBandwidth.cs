namespace Dranetia.Phoenix.DataTypes.Enum
{
    /// <summary>
    /// The bandwidth of the link to the server, which decides the stream quality asked for.
    /// </summary>
    public enum ServerConnectionBandwidth
    {
        Broadband,
        Limited
    }
}
