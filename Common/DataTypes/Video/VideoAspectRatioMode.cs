namespace Dranetia.Phoenix.DataTypes.Video
{
    /// <summary>
    /// How a video fills its cell.
    /// </summary>
    public enum VideoAspectRatioMode
    {
        Unknown,
        Aware,
        MaintainAspectRatio,
        StretchToFit,
        StretchToFillInOriginalWindow,
        AspectRatioNaturalResolution,
        Exact
    }
}
