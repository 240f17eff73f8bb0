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
        Speed10Gbps,
        FiveHundredTwelveKbps = Speed512Kbps,
        OneMbps = Speed1Mbps,
        FiveMbps = Speed5Mbps,
        TenMbps = Speed10Mbps,
        Low = Speed512Kbps,
        Medium = Speed5Mbps,
        Limit512Kbps = Speed512Kbps,
        Limit1Mbps = Speed1Mbps,
        Limit5Mbps = Speed5Mbps,
        Limit10Mbps = Speed10Mbps,
        Limit50Mbps = Speed50Mbps,
        Limit100Mbps = Speed100Mbps,
        Limit1Gbps = Speed1Gbps,
        Unlimited = Speed10Gbps
    }
}
