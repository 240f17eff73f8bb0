/*
 * Turns a device state string into localized label text, matching online and offline regardless of
 * letter case. Anything else, including null, empty or non-string values, yields null. ConvertBack
 * throws, so the converter suits one-way bindings only.
 */
using Dranetia.Phoenix.Common.Resources;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Prime.SourceList
{
    public class DeviceStateLocalizedTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var state = value as string;
            if (!string.IsNullOrEmpty(state))
            {
                if (state.ToLowerInvariant() == "Online".ToLowerInvariant())
                {
                    return PhoenixStrings.OnlineLabel;
                }

                if (state.ToLowerInvariant() == "Offline".ToLowerInvariant())
                {
                    return PhoenixStrings.OfflineLabel;
                }
            }

            // A null result leaves the bound text empty for unknown states.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
