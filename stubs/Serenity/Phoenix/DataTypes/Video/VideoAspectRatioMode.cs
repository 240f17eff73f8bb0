// Stand-in for the video management server's client SDK (Dranetia.Serenity): how a video fills its cell, as the SDK's user preferences carry it.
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
