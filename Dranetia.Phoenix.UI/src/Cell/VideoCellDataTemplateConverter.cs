/*
 * Selects a video cell's data template from three bound values: a grid definition, a hide-pixel
 * flag and a show-detail flag. Show-detail always gives the full template. Otherwise a
 * high-density layout gets the high-density template, and other layouts get the full template when
 * hide-pixel is set and the minimal one when it is not.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Cell
{
    public class VideoCellDataTemplateConverter : IMultiValueConverter
    {
        public DataTemplate HighDensityTemplate { get; set; }

        public DataTemplate MinimalTemplate { get; set; }

        public DataTemplate FullTemplate { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Returning Binding.DoNothing until all three values are set leaves the current
            // template in place. The casts below assume this order: grid, hide-pixel, show-detail.
            if (values.Length != 3 || values[0] == DependencyProperty.UnsetValue 
                               || values[1] == DependencyProperty.UnsetValue
                               || values[2] == DependencyProperty.UnsetValue 
                )
            {
                return Binding.DoNothing;
            }

            ISerCellGridDefinition gridDefinition = (ISerCellGridDefinition)values[0];
            bool hidePixel = (bool)values[1];
            bool showDetail = (bool)values[2];

            if (showDetail)
            {
                return FullTemplate;
            }

            return gridDefinition.IsHighDensityLayout() ? HighDensityTemplate :
                    hidePixel ? FullTemplate : MinimalTemplate;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // One-way only; any attempt to convert back throws.
            throw new NotSupportedException();
        }
    }
}
