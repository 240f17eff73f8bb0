namespace Dranetia.Phoenix.DataTypes.Video
{
    /// <summary>
    /// The compression of a video stream.
    /// </summary>
    public enum VideoEncoding
    {
        Unknown,
        H264,
        H265,
        Mpeg4,
        Jpeg
    }
}
