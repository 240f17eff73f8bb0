namespace Dranetia.Phoenix.Common.Extensions
{
    /// <summary>
    /// The unit a time is cut down to by <see cref="DateTimeExtensions.Truncate"/>.
    /// </summary>
    public enum TruncateType
    {
        Millisecond,
        Second,
        Minute
    }
}
