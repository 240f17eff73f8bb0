namespace Dranetia.Phoenix.DataTypes.Video
{
    /// <summary>
    /// Clockwise rotation applied to a video when it is drawn.
    /// </summary>
    public enum VideoRotation
    {
        Rotate0 = 0,
        Rotate90 = 90,
        Rotate180 = 180,
        Rotate270 = 270
    }
}
