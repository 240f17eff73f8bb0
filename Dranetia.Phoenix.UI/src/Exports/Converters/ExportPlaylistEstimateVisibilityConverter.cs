/*
 * Turns a recording flag and an export type number into a Visibility. The element is shown only
 * when the first value is false and the second is nonzero.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Dranetia.Phoenix.Common.Converters;
using Dranetia.Phoenix.Common.Logging;

namespace Dranetia.Phoenix.UI.Exports.Converters
{
    internal class ExportPlaylistEstimateVisibilityConverter : ConverterBase, IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (Validate(values, 2) == false)
                return null;

            try
            {
                var isRecording = System.Convert.ToBoolean(values[0]);
                // This local is true when the type is 0. So (false, 1) gives Visible, while
                // (false, 0) and (true, 1) give Collapsed.
                var exportType = System.Convert.ToInt32(values[1]) == 0;
                return (!isRecording && !exportType) ? Visibility.Visible : Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                Log.WarnException(ex);

                // Conversion errors keep the target's current value. A failed Validate returns
                // null instead.
                return Binding.DoNothing;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
