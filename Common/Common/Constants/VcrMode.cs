namespace Dranetia.Phoenix.Common.Constants
{
    /// <summary>
    /// The transport state that playback controls show.
    /// </summary>
    public enum VcrMode
    {
        Pause,
        Play,
        FastForward,
        FastReverse,
        Reverse
    }
}
