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
        Rotate270 = 270,
        None = Rotate0,
        NONE = Rotate0,
        VideoRotationNone = Rotate0,
        Normal = Rotate0,
        Rotation000 = Rotate0,
        Rot90 = Rotate90,
        Rotation090 = Rotate90,
        Rot180 = Rotate180,
        Rot270 = Rotate270,
        Rotation270 = Rotate270
    }
}
