namespace Dranetia.Phoenix.Common.Collections
{
    /// <summary>
    /// An item that a newer equal item may replace while it still waits in a queue.
    /// </summary>
    public interface ISwappable<T>
    {
        bool CanSwap { get; }

        /// <summary>
        /// Called on the waiting item when a newer equal item took its place.
        /// </summary>
        void OnSwapped();
    }
}
