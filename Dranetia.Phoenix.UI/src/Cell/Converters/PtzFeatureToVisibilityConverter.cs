using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Dranetia.Phoenix.Common.Constants;

namespace Dranetia.Phoenix.UI.Cell.Converters
{
    /// <summary>
    /// Shows a PTZ feature's control; values are whether the camera has the feature and the cell's
    /// PTZ status, in that order. Derived converters decide when the feature is visible.
    /// </summary>
    public abstract class PtzFeatureToVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool isFeatureAvailable = values != null && values.Length > 0 && values[0] is bool available && available;
            CameraPtzStatus cameraPtzStatus = values != null && values.Length > 1 && values[1] is CameraPtzStatus status
                ? status
                : CameraPtzStatus.None;

            return IsFeatureVisible(isFeatureAvailable, cameraPtzStatus) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        protected abstract bool IsFeatureVisible(bool isFeatureAvailable, CameraPtzStatus cameraPtzStatus);
    }
}
