/*
 * Produces a camera cell's caption by passing a data source, caption display options, the current
 * time and a system-name flag to GetCaptionText. Unset inputs, a nameless source, bad casts and
 * exceptions all return Binding.DoNothing, so the target keeps its previous text.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Utils;

namespace Dranetia.Phoenix.UI.Cell.Converters
{
    public class CellCameraInfoLabelConverter : IMultiValueConverter
    {
        private const int NUM_VALUES = 4;

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Requires exactly four values, in order: data source, CameraInfoDisplayOptions,
            // NodaTime Instant and a bool.
            if (values.Length != NUM_VALUES || values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue
                || values[2] == DependencyProperty.UnsetValue || values[3] == DependencyProperty.UnsetValue)
                return Binding.DoNothing;

            try
            {
                var dataSource = values[0] as ISerDataSource;
                var captionInfo = (CameraInfoDisplayOptions) values[1];
                var currenTime = (NodaTime.Instant)values[2];
                // GetCaptionText takes a UTC DateTime, so the Instant is converted here.
                var currentTimeUtc = currenTime.ToDateTimeUtc();
                var showSystemName = (bool)values[3];

                // The null-conditional check also covers a null or non-ISerDataSource first value.
                if (string.IsNullOrEmpty(dataSource?.Name))
                    return Binding.DoNothing;

                return dataSource.GetCaptionText(captionInfo, showSystemName, currentTimeUtc);
            }
            catch
            {
                return Binding.DoNothing;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
