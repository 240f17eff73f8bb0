/*
 * Turns a bound model plus icon size, foreground and four quadrant strings into a brush for a tab
 * icon. The values are read by position, and TabIconConverterHelper.Instance builds the brush.
 * Missing or degenerate input, and any exception, leave the target unchanged.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;

namespace Dranetia.Phoenix.UI.Tab.Converters
{
    public class TabIconConverter : IMultiValueConverter
    {
        /// <summary>
        /// The style key is passed straight to the helper. XAML can set it to use a different
        /// items-control style.
        /// </summary>
        public string ItemsControlStyleKey { get; set; } = "CellGridIconStyle";

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The bound values must appear in this order: model, height, width, foreground,
                // then the top-left, top-right, bottom-left and bottom-right quadrant strings.
                var i = 0;
                
                // Get model object
                var model = values.ExtractValue(i++, (object) null);

                // Get icon height
                var iconHeight = values.ExtractValue(i++, 0.0);

                // Get icon width
                var iconWidth = values.ExtractValue(i++, 0.0);
                
                // Get icon foreground
                var foreground = values.ExtractValue(i++, (Brush) null);
                
                var quadTopLeft = values.ExtractValue(i++, (string) null);

                var quadTopRight = values.ExtractValue(i++, (string) null);

                var quadBottomLeft = values.ExtractValue(i++, (string) null);

                // The last read does not advance i, because no value follows it.
                var quadBottomRight = values.ExtractValue(i, (string) null);

                // The quadrant strings are not checked, so any or all of them may be null. A model
                // whose ToString is empty counts as having no model.
                if (model == null || iconHeight <= 0 || iconWidth <= 0 || foreground == null || model.ToString() == string.Empty)
                {
                    return Binding.DoNothing;
                }

                // Example: a model with height 16, width 16 and a non-null foreground reaches the
                // helper. Height 0 would have returned DoNothing above.
                return TabIconConverterHelper.Instance.ConvertToBrush(
                    model,
                    ItemsControlStyleKey,
                    quadTopLeft,
                    quadTopRight,
                    quadBottomLeft,
                    quadBottomRight,
                    iconHeight,
                    iconWidth,
                    foreground);
            }
            catch (Exception ex)
            {
                // Errors are logged as warnings, and the icon keeps its previous value.
                Log.WarnException(ex);
                return Binding.DoNothing;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
