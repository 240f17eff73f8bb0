namespace Dranetia.Phoenix.Common.Constants
{
    /// <summary>
    /// Playback speeds with a meaning of their own.
    /// </summary>
    public static class ActualSpeed
    {
        public const double STOPPED = 0.0;
        public const double NORMAL = 1.0;
    }
}
