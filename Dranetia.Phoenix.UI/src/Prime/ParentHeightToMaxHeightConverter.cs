/*
 * Turns a height into half of it for use as a maximum height: a value that converts to a positive
 * integer gives that integer divided by 2.0, e.g. 300.6 rounds to 301 and gives 150.5. Zero,
 * negative values and values that throw on conversion leave the target unchanged through
 * Binding.DoNothing; only the thrown cases are logged.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Dranetia.Phoenix.Common.Logging;

namespace Dranetia.Phoenix.UI.Prime
{
    public class ParentHeightToMaxHeightConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var intValue = System.Convert.ToInt32(value);
                if (intValue > 0)
                {
                    return intValue/2.0;
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
