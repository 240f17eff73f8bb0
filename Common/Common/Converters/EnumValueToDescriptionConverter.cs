using System;
using System.Globalization;
using System.Windows.Data;
using Dranetia.Phoenix.Common.Extensions;

namespace Dranetia.Phoenix.Common.Converters
{
    /// <summary>
    /// Shows an enum value by the text of its [Description], or by its name when it has none.
    /// </summary>
    public class EnumValueToDescriptionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as Enum)?.GetDescription();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
