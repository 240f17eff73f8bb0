using System;
using System.Globalization;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Cell.Converters
{
    /// <summary>
    /// Base of the pixel search header converters: the bound value tells whether the header items
    /// no longer fit on one row.
    /// </summary>
    public abstract class PixelSearchWrapConverter : IValueConverter
    {
        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        protected bool RequiresWrap(object value)
        {
            return value is bool requiresWrap && requiresWrap;
        }
    }
}
