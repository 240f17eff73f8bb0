namespace Dranetia.Phoenix.DataTypes.Video
{
    /// <summary>
    /// The stream a tab asks its cells to show, from none to the device's primary stream (the order matters: callers
    /// compare with >=).
    /// </summary>
    public enum VideoQuality
    {
        Nothing,
        JpegThumbnail,
        JpegStreaming,
        SIF,
        D1,
        Tertiary,
        Secondary,
        Primary,
        UdpThird,
        UdpSecondary,
        UdpPrimary,
        Auto,
        SameAsDevice,
        None = Nothing,
        Mjpeg = JpegStreaming,
        Sif = SIF,
        TertiaryStream = Tertiary,
        SecondaryStream = Secondary,
        Low = Tertiary,
        Medium = Secondary,
        High = Primary,
        Source = Primary,
        Unicast_250 = SIF,
        Unicast_500 = D1,
        Unicast_1000 = Secondary,
        Unicast_5000 = Primary
    }
}
