namespace Dranetia.Phoenix.Interfaces.Units
{
    /// <summary>
    /// A range of values.
    /// </summary>
    public interface ILimit
    {
        double Minimum { get; }

        double Maximum { get; }

        /// <summary>
        /// The lowest allowed value as T.
        /// </summary>
        T Min<T>();

        T Max<T>();

        /// <summary>
        /// The lowest allowed value as a whole number.
        /// </summary>
        int Min();

        int Max();
    }
}
