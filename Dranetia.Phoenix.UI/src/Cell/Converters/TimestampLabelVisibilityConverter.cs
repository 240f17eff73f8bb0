using Dranetia.Phoenix.Common.Extensions;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Cell.Converters
{
    /// <summary>
    /// Converts multiple values into the visibility of the timestamp label.
    /// </summary>
    public class TimestampLabelVisibilityConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts values to control the visibility of the timestamp label.
        /// The label is hidden while the transport control overlay is active or when the
        /// timestamp label visibility is not Visible.
        /// </summary>
        /// <param name="values">Multi-Binding values: MouseOver(bool) ClassicOverlayOrController(bool) HasSelection(bool) TimestampLabelVisibility(Visibility) BackupFallSafe(bool) TransportControlOverlayActive(bool)</param>
        /// <param name="targetType">Binding target Property Type</param>
        /// <param name="parameter">Binding Parameter</param>
        /// <param name="culture">Culture info</param>
        /// <returns>Visible if the label is to be shown else collapsed</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Only three values are required. The timestamp visibility, fallback flag and overlay
            // flag default to Visible, false and false when absent.
            if (values.Length < 3)
            {
                throw new ArgumentOutOfRangeException("values", "Expected >= 4 values.");
            }

            bool isMouseOver = GetValueAsBool(values[0], false);
            bool isClassicOverlayOrController = GetValueAsBool(values[1], false);
            bool hasSelection = GetValueAsBool(values[2], false);

            // ExtractValue supplies a default for indexes beyond the bound values.
            var timestampLabelVisibility = values.ExtractValue(3, Visibility.Visible);
            var backupFallSafe = values.ExtractValue(4, false);
            var IsTransportControlOverlayActive = values.ExtractValue(5, false);

            // The fallback flag acts as if the tile were selected.
            if (backupFallSafe)
            {
                hasSelection = true;
            }

            bool visibleTags;
            // An active transport-control overlay always hides the label, whatever the hover and
            // selection state.
            if (IsTransportControlOverlayActive)
            {
                visibleTags = false;
            }
            else
            {
                // In classic or controller mode the label shows only on hover over a selected
                // tile. Otherwise it hides in exactly that case.
                if (isClassicOverlayOrController)
                {
                    visibleTags = isMouseOver && hasSelection;
                }
                else
                {
                    visibleTags = !isMouseOver || !hasSelection;
                }
            }

            // The label still needs its own visibility to be Visible; Hidden counts as not
            // allowed.
            bool timestampLabelAllowed = timestampLabelVisibility == Visibility.Visible;

            return visibleTags && timestampLabelAllowed ? Visibility.Visible : Visibility.Collapsed;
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
