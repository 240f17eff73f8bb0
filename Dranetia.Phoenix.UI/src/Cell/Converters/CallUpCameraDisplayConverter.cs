/*
 * Builds display text for an ISerDataSource from its name and optional number, prefixed by the
 * system name when ShowSystemName is true and the system name is not empty.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Cell.Converters
{
    public class CallUpCameraDisplayConverter : IValueConverter
    {
        public bool ShowSystemName { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var dataSource = value as ISerDataSource;

            // Null or any value that is not an ISerDataSource gives null.
            if (dataSource == null)
            {
                return null;
            }

            // Example: Name "Lobby" with Number 4 gives "Lobby / 4"; with no number it gives just
            // "Lobby".
            var partialDisplayValue =
                dataSource.Number.HasValue ? string.Format("{0} / {1}", dataSource.Name, dataSource.Number) : dataSource.Name;

            // With SystemName "Site A" the full text is "Site A / Lobby / 4"; an empty SystemName
            // makes the full and partial texts equal.
            var fullDisplayValue = string.IsNullOrEmpty(dataSource.SystemName)
                ? partialDisplayValue
                : dataSource.SystemName + " / " + partialDisplayValue;

            return ShowSystemName ? fullDisplayValue : partialDisplayValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
