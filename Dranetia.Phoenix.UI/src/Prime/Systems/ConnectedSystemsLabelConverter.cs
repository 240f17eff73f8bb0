/*
 * Formats a connection count for a WPF binding, using the singular resource format when the bound
 * value is the int 1 and the plural format in every other case; converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Dranetia.Phoenix.Common.Resources;

namespace Dranetia.Phoenix.UI.Prime.Systems
{
    public class ConnectedSystemsLabelConverter : IValueConverter
    {
        /// <summary>
        /// Adjust the output to accommodate singular grammar.
        /// </summary>
        /// <param name="value">int: number of open connections.</param>
        public object Convert(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            if (value is int connectedSystemsCount && connectedSystemsCount == 1)
            {
                return string.Format(PhoenixStrings.SystemListOneConnectionInfo, connectedSystemsCount);
            }
            // Any value other than the int 1 goes to the plural format unchanged, so 0 or 3 is
            // inserted into the plural string.
            return string.Format(PhoenixStrings.SystemListConnectionInfo, value);
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
