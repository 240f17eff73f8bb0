namespace Dranetia.Phoenix.Common.Extensions
{
    /// <summary>
    /// A span from one value to another.
    /// </summary>
    public struct Range<T>
    {
        public Range(T from, T to)
        {
            From = from;
            To = to;
        }

        public T From { get; }

        public T To { get; }
    }
}
