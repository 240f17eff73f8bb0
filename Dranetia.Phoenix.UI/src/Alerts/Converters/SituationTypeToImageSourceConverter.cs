using System;
using System.Globalization;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Alerts.Converters
{
    /// <summary>
    /// The icon of a situation type. The client ships no situation icons, so every type shows
    /// none (null).
    /// </summary>
    public class SituationTypeToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
