namespace Dranetia.Phoenix.DataTypes.Enum
{
    /// <summary>
    /// The bandwidth of the link to the server, which decides the stream quality asked for.
    /// </summary>
    public enum ServerConnectionBandwidth
    {
        Broadband,
        Limited,
        Speed512Kbps,
        Speed1Mbps,
        Speed5Mbps,
        Speed10Mbps,
        Speed50Mbps,
        Speed100Mbps,
        Speed1Gbps,
        Speed10Gbps
    }
}
