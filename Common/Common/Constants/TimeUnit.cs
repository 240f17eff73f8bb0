namespace Dranetia.Phoenix.Common.Constants
{
    /// <summary>
    /// The unit a time setting (dwell, auto close) is entered in.
    /// </summary>
    public enum TimeUnit
    {
        Seconds,
        Minutes
    }
}
