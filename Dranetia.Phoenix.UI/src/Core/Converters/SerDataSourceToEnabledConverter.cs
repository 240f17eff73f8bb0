/*
 * Reports whether a data source can be streamed, either as a bool or, with ConvertToVisibility
 * set, as Visible or Collapsed. A value that is not an ISerDataSource counts as not streamable.
 * Invert flips the result before the Visibility mapping, so with Invert set a non-source gives
 * true or Visible.
 */
using Dranetia.Phoenix.UI.Util;
using System;

namespace Dranetia.Phoenix.UI.Core.Converters {
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using Dranetia.Serenity.Interfaces;

    public class SerDataSourceToEnabledConverter : IValueConverter {
        public bool Invert {
            get;
            set;
        }

        public bool ConvertToVisibility {
            get;
            set;
        }

        public SerDataSourceToEnabledConverter() {
            Invert = false;
            ConvertToVisibility = false;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            var enabled = value is ISerDataSource source && source.IsStreamable();

            enabled = Invert ? !enabled : enabled;

            return ConvertToVisibility ? enabled ? Visibility.Visible : Visibility.Collapsed : enabled;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
