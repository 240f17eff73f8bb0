/*
 * Multi-value converter that shows a settings button only when the connection option is software
 * decoding and the connection state is Connected. Every other case returns Hidden, which keeps the
 * button's layout space, unlike Collapsed.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Dranetia.Phoenix.UI.Tucson.Core.Configuration;

namespace Dranetia.Phoenix.UI.Login.Converters
{
    internal class ConverterParams
    {

    }

    public class SettingButtonVisibilityConverter : IMultiValueConverter
    {
        #region INTERFACE IMPLEMENTATION

        /// <summary>
        /// Values expected: [0] ConnectionOption, [1] connection state
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A null array, a count other than two, or an unset dependency value all yield Hidden
            // before the casts. The casts need a boxed ConnectionOption first and a
            // ConnectionState second.
            if (values == null || values.Length != 2 || values.Contains(DependencyProperty.UnsetValue))
                return Visibility.Hidden;

            var option = (ConnectionOption)values[0];
            var state = (ConnectionState)values[1];
            if ((option == ConnectionOption.SoftwareDecoding) && (state == ConnectionState.Connected))
                return Visibility.Visible;

            return Visibility.Hidden;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion INTERFACE IMPLEMENTATION
    }
}
