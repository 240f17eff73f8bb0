/*
 * One-way WPF converter that turns a bool view state into a header string: true gives the
 * folder-view header, false the list-view header, and null or any non-bool value gives null.
 */
using Dranetia.Phoenix.Common.Resources;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Prime.SourceList
{
    public class DataSourceViewStateToHeaderConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The is test is already false for null, so null falls through to the null result.
            if (value != null && value is bool)
            {
                var boolValue = (bool)value;
                if (boolValue)
                {
                    return PhoenixStrings.DataSourceFolderViewHeader;
                }
                return PhoenixStrings.DataSourceListViewHeader;
            }
            return null;
        }

        /// <summary>
        /// ConvertBack throws, so bindings using this converter must be one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
