/*
 * Converts a DeviceStatus value into its user-friendly display name through the
 * GetUserFriendlyName extension; a null value yields an empty string.
 */
using Dranetia.Phoenix.Shared.Extensions;
using Dranetia.Serenity.Interfaces;
using System;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Prime.SourceList
{
    public class DeviceStatusToDisplayStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var displayString = string.Empty;
            if (value == null)
                return displayString;

            // The value is unboxed straight to DeviceStatus with no type check, so an unrelated
            // boxed type throws InvalidCastException.
            displayString = ((DeviceStatus)value).GetUserFriendlyName();

            return displayString;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
