/*
 * Shows the busy spinner in a video cell when the cell is selected or is set to show the spinner
 * on initialize, and at least one further bound flag is true. The values after the first two are
 * OR-ed together. With exactly two values there are none to OR, so the spinner always collapses.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Cell.Converters
{
    [ExcludeFromCodeCoverage]
    public class VideoCellSpinnerVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length < 2)
            {
                throw new ArgumentOutOfRangeException("values", "Expected >= 2 values.");
            }

            // GetValueAsBool turns non-bool inputs, including null and UnsetValue, into false
            // instead of throwing.
            bool hasSelection = GetValueAsBool(values[0]);
            bool showBusySpinnerOnInitialize = GetValueAsBool(values[1]);

            var others = values.Skip(2);

            // Any on an empty sequence is false, which is what collapses the spinner when only two
            // values are bound.
            bool otherConditions = others.Any(value => GetValueAsBool(value));

            return (hasSelection || showBusySpinnerOnInitialize) && otherConditions ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private static bool GetValueAsBool(object value, bool defaultValue = false)
        {
            return value is bool ? (bool)value : defaultValue;
        }
    }
}
