using System;
using System.ComponentModel;
using System.Globalization;

namespace Dranetia.Phoenix.Common.ViewModel
{
    /// <summary>
    /// Turns a loosely typed value (a view model parameter) into the type the caller asks for.
    /// </summary>
    public static class ConvertedValueExtensions
    {
        public static T GetConvertedValue<T>(this object value)
        {
            // Null gives default(T): 0 for int, null for int? or a reference type.
            if (value == null)
            {
                return default(T);
            }

            if (value is T typed)
            {
                return typed;
            }

            // A nullable target converts to its underlying type, so "5" asked as int? gives 5.
            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (target.IsEnum)
            {
                // Parses the text, so both a name ("Red") and a number ("2") work; an unknown name
                // throws.
                return (T)Enum.Parse(target, value.ToString());
            }

            var converter = TypeDescriptor.GetConverter(target);
            if (converter.CanConvertFrom(value.GetType()))
            {
                return (T)converter.ConvertFrom(null, CultureInfo.InvariantCulture, value);
            }

            // Last resort; a value that can't be converted throws here.
            return (T)Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }
    }
}
