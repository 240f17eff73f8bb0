/*
 * Turns a previous width, a new width and a video offset Thickness from a multi-binding into a
 * header panel margin that cancels that offset.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Dranetia.Phoenix.Common.Extensions;

namespace Dranetia.Phoenix.UI.Tab.Converters
{
    public class SlideDownHeaderPanelMarginConverter : IMultiValueConverter
    {
        private const double WIDTH_THRESHOLD = 6.0;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            int index = 0;
            var previousValue = values.ExtractValue(index++, -1.0);
            var newValue = values.ExtractValue(index++, -1.0);
            var mediaVideoOffset = values.ExtractValue(index++, new Thickness());

            // Either width still at the -1 default passed to ExtractValue means that value was
            // missing, so the binding leaves the target unchanged.
            if (previousValue == -1 || newValue == -1)
            {
                return Binding.DoNothing;
            }

            // Growth of at most 6, including any shrink, cancels left, top and right. For example,
            // 100 to 104 gives a difference of 4, while 100 to 110 gives 10 and cancels only the
            // top.
            if (newValue - previousValue <= WIDTH_THRESHOLD)
            {
                return new Thickness(-mediaVideoOffset.Left, -mediaVideoOffset.Top, -mediaVideoOffset.Right, 0);
            }
            else
            {
                return new Thickness(0, -mediaVideoOffset.Top, 0, 0);
            }         
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
