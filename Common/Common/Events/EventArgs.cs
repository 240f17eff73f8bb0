namespace Dranetia.Phoenix.Common.Events
{
    /// <summary>
    /// Event arguments that carry one value.
    /// </summary>
    public class EventArgs<T> : System.EventArgs
    {
        public EventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; }

        /// <summary>
        /// The value, as the event's handlers name it.
        /// </summary>
        public T Parameter => Value;
    }
}
