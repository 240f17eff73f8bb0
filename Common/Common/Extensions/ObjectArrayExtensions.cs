using System.Linq;

namespace Dranetia.Phoenix.Common.Extensions
{
    /// <summary>
    /// Reads the values handed to a multi-value converter.
    /// </summary>
    public static class ObjectArrayExtensions
    {
        /// <summary>
        /// The value at index when it is a T; the default when the index is out of range or the value
        /// is of another type (such as DependencyProperty.UnsetValue while bindings resolve).
        /// </summary>
        public static T ExtractValue<T>(this object[] values, int index, T defaultValue = default(T))
        {
            if (values != null && index >= 0 && index < values.Length && values[index] is T value)
            {
                return value;
            }
            return defaultValue;
        }

        /// <summary>
        /// The first value that is a T (a command's parameters found by type), or the default.
        /// </summary>
        /// <summary>
        /// The element at the index, or null when there is none.
        /// </summary>
        public static object Get(this object[] values, int index)
        {
            return values != null && index >= 0 && index < values.Length ? values[index] : null;
        }

        public static T GetFirstOrDefault<T>(this object[] values)
        {
            return values == null ? default(T) : values.OfType<T>().FirstOrDefault();
        }
    }
}
