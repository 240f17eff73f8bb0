using System;
using System.Globalization;
using Dranetia.Phoenix.Interfaces.Units;

namespace Dranetia.Phoenix.Common.Units
{
    /// <summary>
    /// A range of values with a default inside it.
    /// </summary>
    public struct Limit : ILimit
    {
        public Limit(double minimum, double maximum, double defaultValue)
        {
            Minimum = minimum;
            Maximum = maximum;
            Default = defaultValue;
        }

        /// <summary>
        /// A range whose default is 0.
        /// </summary>
        public Limit(double minimum, double maximum) : this(minimum, maximum, 0)
        {
        }

        public double Minimum { get; }

        public double Maximum { get; }

        public double Default { get; }

        public T Min<T>()
        {
            // Convert rounds to the nearest even integer, so 2.5 becomes 2 and 3.5 becomes 4.
            return (T)Convert.ChangeType(Minimum, typeof(T), CultureInfo.InvariantCulture);
        }

        public T Max<T>()
        {
            return (T)Convert.ChangeType(Maximum, typeof(T), CultureInfo.InvariantCulture);
        }

        public int Min()
        {
            // The cast truncates toward zero instead: 2.9 gives 2, and -2.9 gives -2.
            return (int)Minimum;
        }

        public int Max()
        {
            return (int)Maximum;
        }

        public double Clamp(double value)
        {
            // NaN fails both comparisons and comes back unchanged.
            return value < Minimum ? Minimum : value > Maximum ? Maximum : value;
        }
    }
}
