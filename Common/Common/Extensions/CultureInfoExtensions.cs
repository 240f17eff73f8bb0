using System;
using System.Globalization;

namespace Dranetia.Phoenix.Common.Extensions
{
    public static class CultureInfoExtensions
    {
        /// <summary>
        /// The culture's date and time formatting, for formatting a timestamp in that culture.
        /// </summary>
        public static IFormatProvider GetDateFormat(this CultureInfo culture)
        {
            return culture.DateTimeFormat;
        }
    }
}
