/*
 * Decides whether a data source icon uses its light image: true only when there is enough room and
 * exactly one of mouse-over and selected holds.
 */
using Dranetia.Phoenix.Common.Extensions;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Core.Converters {
    public class DataSourceIconUseLightImageMultiConverter : IMultiValueConverter {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            var i = 0;
            return Convert(values, ref i);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Reads three bools in order (mouse-over, selected, room) from index i and leaves i three
        /// further on, so a caller can go on reading later values. Example: mouse-over and selected
        /// both true gives false.
        /// </summary>
        public static bool Convert(object[] values, ref int i) {
            var isMouseOver = values.ExtractValue(i++, default(bool));
            var isSelected = values.ExtractValue(i++, default(bool));
            var enoughRoon = values.ExtractValue(i++, default(bool));

            //exclusive or
            return enoughRoon && (isMouseOver ^ isSelected);
        }
    }
}
