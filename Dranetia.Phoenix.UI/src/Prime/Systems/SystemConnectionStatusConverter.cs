/*
 * Turns a bound connection state into a bool by comparing it with the state passed as the
 * converter parameter.
 */
using System;
using System.Windows.Data;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;

namespace Dranetia.Phoenix.UI.Prime.Systems
{
    /// <summary>
    /// Returns whether the system connection state equals the state given as parameter.
    /// </summary>
    public class SystemConnectionStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
          object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Both unboxing casts throw when value or parameter is not a
                // SystemConnectionState, for example a null or a string parameter. That exception
                // is logged and the result falls through to false.
                var converted = (SystemConnectionState)value;
                var type = (SystemConnectionState)parameter;
                return converted == type;
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType,
          object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
