namespace Dranetia.Phoenix.DataTypes.Video
{
    public static class VideoQualityExtensions
    {
        /// <summary>
        /// The lower of the two qualities (VideoQuality is ordered from none to the best stream).
        /// </summary>
        public static VideoQuality Lowest(this VideoQuality quality, VideoQuality other)
        {
            return other < quality ? other : quality;
        }
    }
}
