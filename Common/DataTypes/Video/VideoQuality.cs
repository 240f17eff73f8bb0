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
        UdpPrimary
    }
}
